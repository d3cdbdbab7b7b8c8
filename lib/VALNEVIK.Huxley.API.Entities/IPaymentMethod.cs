/*
 * A named payment method, described by text and classed by a PaymentType.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IPaymentMethod : IAggregateRoot
    {
        int Id { get; }

        string Description { get; set; }

        PaymentType Type { get; set; }
    }
}
