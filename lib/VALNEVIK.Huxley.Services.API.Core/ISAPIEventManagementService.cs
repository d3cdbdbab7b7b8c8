/*
 * Declares the service contract for events of type TIEvent on top of the generic business-object
 * service, adding reversal, journal preview, tax-code lookup and financial edit and delete checks.
 * Its job and category members repeat those of ISAPIEventManagementServiceBase, so one
 * implementation serves both interfaces.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Core
{
    /// <summary>What every event service offers inside the services: reversal, journal preview and the reference checks.</summary>
    public interface ISAPIEventManagementService<TIEvent> : ISAPIBusinessObjectService<TIEvent>, ISAPIEventManagementServiceBase
        where TIEvent : class, IBusinessEventBase
    {
        TIEvent GetReversal(TIEvent originalEvent);

        IEnumerable<IJournalTransaction> PreviewEvent(TIEvent item);

        bool HasEventsReferenceJobId(IDataSession ds, int jobId);

        void RemoveJobReferencedByEvents(IDataSession ds, int jobId);

        bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId);

        void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId);

        IEnumerable<IBusinessEventBase> GetEventByTaxCodeId(IDataSession ds, int taxCodeId);

        /// <summary>
        /// A caller may pass null for the bank-deposit flag instead of a value.
        /// </summary>
        bool EstablishIsFinanciallyEditable(IDataSession ds, TIEvent evt, bool? isIncludedInBankDeposit);

        bool EstablishIsFinanciallyDeletable(IDataSession ds, TIEvent evt);
    }
}
