namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>The kind of a payment method.</summary>
    public enum PaymentType
    {
        Other,
        Cash,
        Cheque,
        CreditCard,
        ElectronicFunds
    }
}
