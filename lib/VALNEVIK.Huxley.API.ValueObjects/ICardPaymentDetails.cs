using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>How a card usually pays or is refunded: the payment method and its card details.</summary>
    public interface ICardPaymentDetails : IDomainObject
    {
        int PaymentMethodId { get; set; }

        string CardNumber { get; set; }

        string CardName { get; set; }

        string AuthorisationCode { get; set; }

        string Notes { get; set; }
    }
}
