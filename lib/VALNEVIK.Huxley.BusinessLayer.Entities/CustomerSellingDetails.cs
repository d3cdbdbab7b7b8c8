/*
 * Holds a customer's selling terms, limits and default links as an EF Core owned type, so its
 * values live in the owning customer's row. The explicit ICustomerSellingDetails members give
 * CreditTerms read-only through the interface and cast an assigned IABN back to ABN.
 */
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A customer's selling details, kept in the customer's columns.</summary>
    [Owned]
    public class CustomerSellingDetails : VALNEVIK.Huxley.Services.API.Validation.BuyingSellingDetails, ICustomerSellingDetails
    {
        public Term CreditTerms { get; set; } = new Term();

        /// <summary>
        /// Starts at zero rather than null, so a new customer has a zero limit until one is set.
        /// </summary>
        public decimal? CreditLimit { get; set; } = 0m;

        public bool IsOnHold { get; set; }

        public int? IncomeAccountId { get; set; }

        public ABN ABN { get; set; }

        public string TaxIdNumber { get; set; }

        public int? SaleCommentId { get; set; }

        public int? SalesPersonId { get; set; }

        public int? PriceLevelId { get; set; }

        public string PrintedForm { get; set; }

        public decimal BillingRate { get; set; }

        ITerm ICustomerSellingDetails.CreditTerms => CreditTerms;

        IABN ICustomerSellingDetails.ABN
        {
            get { return ABN; }
            // An IABN implementation other than ABN makes this cast throw InvalidCastException.
            set { ABN = (ABN)value; }
        }
    }
}
