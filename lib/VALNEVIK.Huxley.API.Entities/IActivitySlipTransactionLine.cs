namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A line of an activity slip transaction: what it bills of one activity slip, or pays an employee for it.
    /// </summary>
    public interface IActivitySlipTransactionLine
    {
        int Id { get; }

        bool IsNew { get; }

        int ActivitySlipId { get; }

        decimal Amount { get; }

        decimal Units { get; }
    }
}
