/*
 * A card that also exposes selling details and payment details, both of them get-only.
 */
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICustomer : ICard
    {
        ICustomerSellingDetails SellingDetails { get; }

        ICardPaymentDetails PaymentDetails { get; }
    }
}
