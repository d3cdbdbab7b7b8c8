namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>
    /// How a card pays or is paid: the payment method used.
    /// </summary>
    public interface IPaymentDetails
    {
        int PaymentMethodId { get; set; }
    }
}
