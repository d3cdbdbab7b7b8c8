namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A transfer of money between two accounts.
    /// </summary>
    public interface ITransferMoneyEvent : IBusinessEventBase
    {
        decimal Amount { get; set; }
    }
}
