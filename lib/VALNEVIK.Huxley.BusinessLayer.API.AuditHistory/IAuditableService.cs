namespace VALNEVIK.Huxley.BusinessLayer.API.AuditHistory
{
    /// <summary>
    /// A service whose saves write audit history records (and whose notifier can be replaced).
    /// </summary>
    public interface IAuditableService
    {
        void InjectAuditHistoryNotifier(IAuditHistoryNotifier auditHistoryNotifier);
    }
}
