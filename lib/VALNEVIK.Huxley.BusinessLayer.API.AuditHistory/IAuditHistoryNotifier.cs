using VALNEVIK.Huxley.API.AuditHistory;

namespace VALNEVIK.Huxley.BusinessLayer.API.AuditHistory
{
    /// <summary>
    /// Collects the audit history records of a save and sends them as one notification.
    /// </summary>
    public interface IAuditHistoryNotifier
    {
        void CacheAuditHistoryChanges(IAuditHistoryDetails details);

        void SendAuditHistoryNotification();
    }
}
