/*
 * Declares how sale templates and their lines are created and read. Line factories cover item,
 * time billing, freight, miscellaneous, professional, header and subtotal lines, plus a general
 * line. Lookups by job use a unit of work, while saving a sale back onto a template takes a data
 * session.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of SaleEventTemplate records: templates made from sales, and a sale's details
    /// copied back to its template.
    /// </summary>
    public interface ISaleEventTemplateRepository : IRepository<ISAPISaleEventTemplate>
    {
        ISaleEventLineTemplate GetNewLine();

        ISaleEventItemLineTemplate GetNewItemLine();

        ISaleEventTimeBillingLineTemplate GetNewTimeBillingLine();

        ISaleEventFreightLineTemplate GetNewFreightLine();

        ISaleEventMiscellaneousLineTemplate GetNewMiscellaneousLine();

        ISaleEventProfessionalLineTemplate GetNewProfessionalLine();

        ISaleEventHeaderLineTemplate GetNewHeaderLine();

        ISaleEventSubTotalLineTemplate GetNewSubTotalLine();

        /// <summary>
        /// Takes the sale event that the new template is built from.
        /// </summary>
        ISaleEventTemplate GetNewItem(ISAPISaleEvent saleEvent);

        /// <summary>
        /// Unlike the Save2Template of the other template repositories, this one takes a data
        /// session rather than a unit of work.
        /// </summary>
        void Save2Template(IDataSession ds, ISAPISaleEvent saleEvent, ISAPISaleEventTemplate template);

        IEnumerable<ISAPISaleEventTemplate> GetEventTemplatesByJobId(IUnitOfWork uow, int jobId);

        /// <summary>
        /// Takes a template id and returns the same line projection type used for sale event lines.
        /// </summary>
        IEnumerable<ISAPISaleLineProjection> GetSaleEventLines(IUnitOfWork uow, int templateId);
    }
}
