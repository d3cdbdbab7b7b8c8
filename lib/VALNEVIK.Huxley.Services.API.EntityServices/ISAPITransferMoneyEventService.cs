/*
 * Extends the transfer money service with a check for references to a category and a way to remove
 * them.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    public interface ISAPITransferMoneyEventService : ITransferMoneyEventService, ISAPIEventManagementService<ITransferMoneyEvent>
    {
        /// <summary>
        /// Unlike most methods here, neither this nor the next method takes a data session.
        /// </summary>
        bool HasEventsReferenceCategoryId(int categoryId);

        /// <summary>
        /// Takes only the category id.
        /// </summary>
        void RemoveCategoryReferencedByEvents(int categoryId);
    }
}
