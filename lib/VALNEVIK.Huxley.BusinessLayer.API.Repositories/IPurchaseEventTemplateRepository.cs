/*
 * Declares the purchase template store: factories for the plain, item, freight, miscellaneous,
 * professional, header and subtotal template lines, a new template built from a purchase, a save
 * into a template, and a lookup by job. Only the save and the job lookup take a session or unit of
 * work.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of PurchaseEventTemplate records: templates made from purchases, and a purchase's details
    /// copied back to its template.
    /// </summary>
    public interface IPurchaseEventTemplateRepository : IRepository<ISAPIPurchaseEventTemplate>
    {
        IPurchaseEventLineTemplate GetNewLine();

        IPurchaseEventItemLineTemplate GetNewItemLine();

        IPurchaseEventFreightLineTemplate GetNewFreightLine();

        IPurchaseEventMiscellaneousLineTemplate GetNewMiscellaneousLine();

        IPurchaseEventProfessionalLineTemplate GetNewProfessionalLine();

        IPurchaseEventHeaderLineTemplate GetNewHeaderLine();

        IPurchaseEventSubTotalLineTemplate GetNewSubTotalLine();

        /// <summary>
        /// Takes no session or unit of work; its only input is the purchase.
        /// </summary>
        IPurchaseEventTemplate GetNewItem(ISAPIPurchaseEvent purchaseEvent);

        /// <summary>
        /// Takes the source purchase and the destination template together with an IDataSession,
        /// the only member here that takes one.
        /// </summary>
        void Save2Template(IDataSession ds, ISAPIPurchaseEvent purchaseEvent, ISAPIPurchaseEventTemplate template);

        IEnumerable<ISAPIPurchaseEventTemplate> GetPurchaseTemplatesByJobId(IUnitOfWork uow, int jobId);
    }
}
