using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>Credit terms, kept in the columns of the record that has them.</summary>
    [Owned]
    public class Term : ITerm
    {
        public TermsPaymentType PaymentType { get; set; }

        public int NumberOfDaysForDiscount { get; set; }

        public int NumberOfDaysForBalanceDue { get; set; }

        public decimal DiscountForEarlyPayment { get; set; }

        public decimal ChargeForLatePayment { get; set; }
    }
}
