/*
 * Tells whether an audited save created a record or updated one.
 */
namespace VALNEVIK.Huxley.API.AuditHistory
{
    public enum AuditHistoryOperationType
    {
        Create,
        Update
    }
}
