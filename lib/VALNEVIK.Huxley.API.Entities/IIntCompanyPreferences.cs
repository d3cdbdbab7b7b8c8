namespace VALNEVIK.Huxley.API.Entities
{
    public interface IIntCompanyPreferences : ICompanyPreferences
    {
        new bool UseAlphaAccountIdentifier { get; set; }

        bool AutoApproveBankFeedMatches { get; set; }

        bool AutoAllocateBankFeedInvoiceBill { get; set; }

        bool? TaxablePaymentsReporting { get; set; }


        bool DeleteInvoiceQuote { get; set; }

        /// <summary>Whether purchase orders price items at their standard cost (otherwise the last purchase price).</summary>
        bool UseInventoryPrice { get; set; }
        int? DefaultCustomerTaxStatusTaxCodeId { get; }

        int? DefaultCustomerFreightTaxCodeId { get; }

        int? DefaultSupplierTaxStatusTaxCodeId { get; }

        int? DefaultSupplierFreightTaxCodeId { get; }

        bool AutoLogForPurchases { get; set; }

        bool AutoLogForCheques { get; set; }

        /// <summary>Whether a cheque number already used from the account is refused (the next free one is taken).</summary>

        new bool AutoLogForDeposits { get; set; }

        bool LinkQuoteToPO { get; set; }

        bool DeletePOQuote { get; set; }

        /// <summary>The credit terms that a new customer starts with.</summary>
        VALNEVIK.Huxley.API.ValueObjects.ITerm CustomerCreditTerms { get; }

        /// <summary>The credit terms that a new supplier starts with.</summary>
        VALNEVIK.Huxley.API.ValueObjects.ITerm SupplierCreditTerms { get; }
    }
}
