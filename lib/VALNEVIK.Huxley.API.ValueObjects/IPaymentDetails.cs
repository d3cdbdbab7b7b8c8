namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>
    /// How a card pays or is paid: the payment method used.
    /// </summary>
    public interface IPaymentDetails : VALNEVIK.Huxley.API.Core.IDomainObject
    {
        int PaymentMethodId { get; set; }
    }
}
