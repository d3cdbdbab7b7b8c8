/*
 * Declares creation and upkeep of sale quote templates. It offers empty line factories for nine
 * line kinds and builds a new template from a sale quote. A quote can also be saved back onto an
 * existing template, and templates are read by job or by template id. Job lookups take a unit of
 * work, while line projections take a data session.
 */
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
    /// The sale quote templates of a company file: new templates and lines, templates made from orders, and
    /// the changes of an order saved back to its template.
    /// </summary>
    public interface ISaleQuoteTemplateRepository : IRepository<ISAPISaleQuoteTemplate>
    {
        ISaleQuoteLineTemplate GetNewLine();

        ISaleQuoteItemLineTemplate GetNewItemLine();

        ISaleQuoteFinancialLineTemplate GetNewFinancialLine();

        ISaleQuoteFreightLineTemplate GetNewFreightLine();

        ISaleQuoteSubTotalLineTemplate GetNewSubTotalLine();

        ISaleQuoteHeaderLineTemplate GetNewHeaderLine();

        ISaleQuoteTimeBillingLineTemplate GetNewTimeBillingLine();

        ISaleQuoteMiscellaneousLineTemplate GetNewMiscellaneousLine();

        ISaleQuoteProfessionalLineTemplate GetNewProfessionalLine();

        /// <summary>
        /// The source passed in is a sale quote, not an order.
        /// </summary>
        ISaleQuoteTemplate GetNewItem(ISAPISaleQuote saleQuote);

        /// <summary>
        /// Takes both the quote and the template to write into, inside the caller's unit of work.
        /// </summary>
        void Save2Template(IUnitOfWork uow, ISAPISaleQuote saleQuote, ISAPISaleQuoteTemplate template);

        IEnumerable<ISAPISaleQuoteTemplate> GetQuoteTemplatesByJobId(IUnitOfWork uow, int jobId);

        /// <summary>
        /// Takes a template id and returns the line projection type shared with the sale
        /// repositories.
        /// </summary>
        IEnumerable<ISAPISaleLineProjection> GetSaleQuoteLines(IDataSession ds, int templateId);
    }
}
