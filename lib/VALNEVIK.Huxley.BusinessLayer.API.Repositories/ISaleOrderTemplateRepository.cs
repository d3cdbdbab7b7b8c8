using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The sale order templates of a company file: new templates and lines, templates made from orders, and
    /// the changes of an order saved back to its template.
    /// </summary>
    public interface ISaleOrderTemplateRepository : IRepository<ISAPISaleOrderTemplate>
    {
        ISaleOrderLineTemplate GetNewLine();

        ISaleOrderItemLineTemplate GetNewItemLine();

        ISaleOrderFinancialLineTemplate GetNewFinancialLine();

        ISaleOrderFreightLineTemplate GetNewFreightLine();

        ISaleOrderSubTotalLineTemplate GetNewSubTotalLine();

        ISaleOrderHeaderLineTemplate GetNewHeaderLine();

        ISaleOrderTimeBillingLineTemplate GetNewTimeBillingLine();

        ISaleOrderMiscellaneousLineTemplate GetNewMiscellaneousLine();

        ISaleOrderProfessionalLineTemplate GetNewProfessionalLine();

        ISaleOrderTemplate GetNewItem(ISAPISaleOrder saleOrder);

        void Save2Template(IUnitOfWork uow, ISAPISaleOrder saleOrder, ISAPISaleOrderTemplate template);

        IEnumerable<ISAPISaleOrderTemplate> GetOrderTemplatesByJobId(IUnitOfWork uow, int jobId);

        IEnumerable<ISAPISaleLineProjection> GetSaleOrderLines(IUnitOfWork uow, int templateId);
    }
}
