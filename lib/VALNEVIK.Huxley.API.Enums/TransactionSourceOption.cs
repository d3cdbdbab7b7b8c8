namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>Where an event was entered from.</summary>
    public enum TransactionSourceOption
    {
        None = 0,
        NotSpecified = 1,
        Register = 2,
        MoneyRefund = 3,
    }
}
