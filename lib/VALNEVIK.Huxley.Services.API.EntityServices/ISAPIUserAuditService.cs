/*
 * Adds to the user audit service the creation and saving of audit entries.
 */
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    public interface ISAPIUserAuditService : IUserAuditService
    {
        /// <summary>
        /// Takes no session; the new entry can then be passed to InsertItem.
        /// </summary>
        ISAPIUserAudit GetNewItem();

        ISAPIUserAudit InsertItem(ISAPIUserAudit userAuditEntry);
    }
}
