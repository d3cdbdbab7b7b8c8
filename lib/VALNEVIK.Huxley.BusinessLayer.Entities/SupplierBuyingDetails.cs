/*
 * Holds a supplier's buying terms as an Entity Framework Core owned type, so its values live in
 * the columns of the owning record. Explicit interface members adapt the stored values:
 * CreditTerms is handed out as ITerm, and CreditLimit as a MutableAmount whose getter and setter
 * read and write this object's CreditLimit.
 */
using VALNEVIK.Huxley.API.Core;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A supplier's buying details, kept in the supplier's columns.</summary>
    [Owned]
    public class SupplierBuyingDetails : VALNEVIK.Huxley.Services.API.Validation.BuyingSellingDetails, ISupplierBuyingDetails
    {
        /// <summary>
        /// Starts as an empty Term, so CreditTerms is not null on a new supplier.
        /// </summary>
        public Term CreditTerms { get; set; } = new Term();

        public decimal CreditLimit { get; set; }

        public ABN ABN { get; set; }

        public string TaxIdNumber { get; set; }

        public int? ExpenseAccountId { get; set; }

        public decimal VolumeDiscountRate { get; set; }

        public bool? TaxablePaymentsReporting { get; set; }

        public int? PurchaseCommentId { get; set; }

        public string PrintedForm { get; set; }

        public decimal BillingRate { get; set; }

        public decimal CostPerHour { get; set; }

        ITerm ISupplierBuyingDetails.CreditTerms => CreditTerms;

        IMutableAmount ISupplierBuyingDetails.CreditLimit => new MutableAmount(() => CreditLimit, v => CreditLimit = v);

        /// <summary>The business number; an empty one when the supplier has none.</summary>
        IABN ISupplierBuyingDetails.ABN
        {
            get { return ABN ?? new ABN(); }
            // The cast throws InvalidCastException for an IABN that is not an ABN; a null passes
            // through and clears ABN.
            set { ABN = (ABN)value; }
        }
    }
}
