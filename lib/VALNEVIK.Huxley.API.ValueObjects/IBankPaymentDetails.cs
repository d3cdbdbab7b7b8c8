namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>
    /// The banking details of a payment: the payment method used.
    /// </summary>
    public interface IBankPaymentDetails
    {
        int PaymentMethodId { get; set; }
    }
}
