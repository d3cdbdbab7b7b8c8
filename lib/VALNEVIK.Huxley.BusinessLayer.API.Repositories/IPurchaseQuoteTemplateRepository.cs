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
    /// The purchase quote templates of a company file: new templates and lines, templates made from orders, and
    /// the changes of an order saved back to its template.
    /// </summary>
    public interface IPurchaseQuoteTemplateRepository : IRepository<ISAPIPurchaseQuoteTemplate>
    {
        IPurchaseQuoteLineTemplate GetNewLine();

        IPurchaseQuoteItemLineTemplate GetNewItemLine();

        IPurchaseQuoteFinancialLineTemplate GetNewFinancialLine();

        IPurchaseQuoteFreightLineTemplate GetNewFreightLine();

        IPurchaseQuoteSubTotalLineTemplate GetNewSubTotalLine();

        IPurchaseQuoteHeaderLineTemplate GetNewHeaderLine();

        IPurchaseQuoteMiscellaneousLineTemplate GetNewMiscellaneousLine();

        IPurchaseQuoteProfessionalLineTemplate GetNewProfessionalLine();

        IPurchaseQuoteTemplate GetNewItem(ISAPIPurchaseQuote purchaseQuote);

        void Save2Template(IUnitOfWork uow, ISAPIPurchaseQuote purchaseQuote, ISAPIPurchaseQuoteTemplate template);

        IEnumerable<ISAPIPurchaseQuoteTemplate> GetQuoteTemplatesByJobId(IUnitOfWork uow, int jobId);
    }
}
