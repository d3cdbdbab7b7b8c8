namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The service side of an activity slip transaction line.
    /// </summary>
    public interface ISAPIActivitySlipTransactionLine : IActivitySlipTransactionLine
    {
        int ActivitySlipId { get; set; }

        decimal Amount { get; set; }

        decimal Units { get; set; }

        decimal PaidToEmployeeAmount { get; set; }
    }
}
