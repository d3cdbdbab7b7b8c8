using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>Credit terms: when payment is due, the early-payment discount and the late-payment charge.</summary>
    public interface ITerm : IDomainObject
    {
        TermsPaymentType PaymentType { get; set; }

        int NumberOfDaysForDiscount { get; set; }

        int NumberOfDaysForBalanceDue { get; set; }

        decimal DiscountForEarlyPayment { get; set; }

        decimal ChargeForLatePayment { get; set; }
    }
}
