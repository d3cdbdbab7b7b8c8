using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// How a customer is sold to: credit terms and limit, the tax codes its sales and their freight start with,
    /// the income account, salesperson, comment, shipping method and price level its sales default to.
    /// </summary>
    public interface ICustomerSellingDetails : VALNEVIK.Huxley.Services.API.Validation.IBuyingSellingDetails
    {
        ITerm CreditTerms { get; }

        decimal? CreditLimit { get; set; }

        bool IsOnHold { get; set; }

        int? IncomeAccountId { get; set; }

        IABN ABN { get; set; }

        string TaxIdNumber { get; set; }

        int? SaleCommentId { get; set; }

        int? SalesPersonId { get; set; }

        int? PriceLevelId { get; set; }

        string PrintedForm { get; set; }

        decimal BillingRate { get; set; }
    }
}
