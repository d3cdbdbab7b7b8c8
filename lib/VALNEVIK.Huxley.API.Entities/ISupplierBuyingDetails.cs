using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// How a supplier is bought from: credit terms and limit, the tax codes its purchases and their freight
    /// start with, the expense account, comment and shipping method its purchases default to.
    /// </summary>
    public interface ISupplierBuyingDetails : VALNEVIK.Huxley.Services.API.Validation.IBuyingSellingDetails
    {
        ITerm CreditTerms { get; }

        IMutableAmount CreditLimit { get; }

        IABN ABN { get; set; }

        string TaxIdNumber { get; set; }

        int? ExpenseAccountId { get; set; }

        decimal VolumeDiscountRate { get; set; }

        bool? TaxablePaymentsReporting { get; set; }

        int? PurchaseCommentId { get; set; }

        string PrintedForm { get; set; }

        decimal BillingRate { get; set; }

        decimal CostPerHour { get; set; }
    }
}
