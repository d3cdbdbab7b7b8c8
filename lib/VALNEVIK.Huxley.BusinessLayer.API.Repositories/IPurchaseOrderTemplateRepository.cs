using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The purchase order templates of a company file: new templates and lines, templates made from orders, and
    /// the changes of an order saved back to its template.
    /// </summary>
    public interface IPurchaseOrderTemplateRepository : IRepository<ISAPIPurchaseOrderTemplate>
    {
        IPurchaseOrderLineTemplate GetNewLine();

        IPurchaseOrderItemLineTemplate GetNewItemLine();

        IPurchaseOrderFinancialLineTemplate GetNewFinancialLine();

        IPurchaseOrderFreightLineTemplate GetNewFreightLine();

        IPurchaseOrderSubTotalLineTemplate GetNewSubTotalLine();

        IPurchaseOrderHeaderLineTemplate GetNewHeaderLine();

        IPurchaseOrderMiscellaneousLineTemplate GetNewMiscellaneousLine();

        IPurchaseOrderProfessionalLineTemplate GetNewProfessionalLine();

        IPurchaseOrderTemplate GetNewItem(ISAPIPurchaseOrder purchaseOrder);

        void Save2Template(IUnitOfWork uow, ISAPIPurchaseOrder purchaseOrder, ISAPIPurchaseOrderTemplate template);

        IEnumerable<ISAPIPurchaseOrderTemplate> GetOrderTemplatesByJobId(IUnitOfWork uow, int jobId);
    }
}
