namespace VALNEVIK.Huxley.API.Entities
{
    public interface IIntCompanyPreferences : ICompanyPreferences
    {
        bool UseAlphaAccountIdentifier { get; set; }

        bool AutoApproveBankFeedMatches { get; set; }

        bool AutoAllocateBankFeedInvoiceBill { get; set; }

        bool UseHybridLayout { get; set; }

        bool? TaxablePaymentsReporting { get; set; }


        bool DeleteInvoiceQuote { get; set; }
        int? DefaultCustomerTaxStatusTaxCodeId { get; }

        int? DefaultCustomerFreightTaxCodeId { get; }

        int? DefaultSupplierTaxStatusTaxCodeId { get; }

        int? DefaultSupplierFreightTaxCodeId { get; }

        bool WarnTransactionNoJobAssigned { get; }

        bool AutoLogForPurchases { get; set; }

        bool AutoLogForCheques { get; set; }

        bool AutoLogForDeposits { get; set; }

        bool LinkQuoteToPO { get; set; }

        bool DeletePOQuote { get; set; }

        /// <summary>The credit terms that a new customer starts with.</summary>
        VALNEVIK.Huxley.API.ValueObjects.ITerm CustomerCreditTerms { get; }

        /// <summary>The credit terms that a new supplier starts with.</summary>
        VALNEVIK.Huxley.API.ValueObjects.ITerm SupplierCreditTerms { get; }
    }
}
