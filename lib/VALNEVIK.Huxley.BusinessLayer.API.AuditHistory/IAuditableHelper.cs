using System.Collections.Generic;
using VALNEVIK.Huxley.API.AuditHistory;

namespace VALNEVIK.Huxley.BusinessLayer.API.AuditHistory
{
    /// <summary>
    /// Finds what changed between two versions of an audited value (a card's banking details).
    /// </summary>
    public interface IAuditableHelper<T> where T : class
    {
        List<IAuditHistoryChange> GetAuditableChanges(T preSaved, T saved);

        AuditHistoryOperationType GetAuditHistoryOperationType(List<IAuditHistoryChange> changes);
    }
}
