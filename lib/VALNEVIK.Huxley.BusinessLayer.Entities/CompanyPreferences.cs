/*
 * Holds the company's preference switches: period locking, inventory, timesheets, multi-currency,
 * duplicate and credit warnings, bank feed matching, category tracking, email subjects, default
 * tax codes and aging periods. It keeps its own baseline of original values. The constructor calls
 * AcceptOriginalValues, which stores a Clone of the current state in TrackCompanyPreferences, and
 * each later call replaces that baseline. Credit terms start as fresh Term objects, and the three
 * aging periods start at 30, 60 and 90 days.
 */
using System;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The company's preferences: period locking, duplicate warnings, the subjects of the emails it sends, and
    /// the tax codes that new customers and suppliers start with (one record).
    /// </summary>
    public class CompanyPreferences : EntityBase, ISAPICompanyPreferences, IOriginalValueTracking
    {
        public CompanyPreferences()
        {
            // Property initializers run before this body, so the first snapshot already holds the
            // fresh Term objects and the 30, 60 and 90 day aging periods.
            AcceptOriginalValues();
        }

        /// <summary>
        /// True only while RecordID is 0.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public bool IsNew => RecordID == 0;

        public bool LockPeriods { get; set; }

        public bool UseInventoryPrice { get; set; }

        public bool UseTimesheets { get; set; }

        public PreferencesUseTimesheetsAction UseTimesheetsAction { get; set; }

        public bool UseMultiCurrency { get; set; }

        public DateTime? LockDate { get; set; }

        public bool ChangeableTransactions { get; set; }

        public bool WarnDuplicateInvoice { get; set; }

        public bool UseCreditLimitWarning { get; set; }

        public PreferencesWarnForDuplicateOnSaleAction DuplicateSaleWarningType { get; set; }

        public bool WarnDuplicatePO { get; set; }

        public PreferencesWarnForDuplicateOnPurchasesAction DuplicatePurchaseWarningType { get; set; }

        public bool WarnVendorHasNoABN { get; set; }

        public bool UseAlphaAccountIdentifier { get; set; }

        public bool AutoApproveBankFeedMatches { get; set; }

        public bool AutoAllocateBankFeedInvoiceBill { get; set; }

        public bool UseHybridLayout { get; set; }

        /// <summary>
        /// Nullable, so an unset value stays distinct from false.
        /// </summary>
        public bool? TaxablePaymentsReporting { get; set; }

        public bool AllowNegativeInventory { get; set; }

        public bool TrackCategories { get; set; }

        public PreferencesUseCategoryTrackingAction RequireCategory { get; set; }

        /// <summary>
        /// Each instance starts with its own Term, so the property is not null unless a caller
        /// assigns null.
        /// </summary>
        public Term CustomerCreditTerms { get; set; } = new Term();

        public Term SupplierCreditTerms { get; set; } = new Term();

        /// <summary>
        /// The interface members return the same Term objects as the public properties, not new
        /// ones.
        /// </summary>
        VALNEVIK.Huxley.API.ValueObjects.ITerm VALNEVIK.Huxley.API.Entities.IIntCompanyPreferences.CustomerCreditTerms => CustomerCreditTerms;

        VALNEVIK.Huxley.API.ValueObjects.ITerm VALNEVIK.Huxley.API.Entities.IIntCompanyPreferences.SupplierCreditTerms => SupplierCreditTerms;

        public string DefaultSaleInvoiceEmailSubject { get; set; }

        public string DefaultSaleQuoteEmailSubject { get; set; }

        public string DefaultSaleOrderEmailSubject { get; set; }

        public string DefaultPurchaseInvoiceEmailSubject { get; set; }

        public string DefaultPurchaseQuoteEmailSubject { get; set; }

        public string DefaultPurchaseOrderEmailSubject { get; set; }

        public string DefaultStatementEmailSubject { get; set; }

        public string DefaultRemitEmailSubject { get; set; }

        public string DefaultPaySlipEmailSubject { get; set; }

        public string DefaultReceiptEmailSubject { get; set; }

        public int? DefaultCustomerTaxStatusTaxCodeId { get; set; }

        public int? DefaultSupplierTaxStatusTaxCodeId { get; set; }

        public int? DefaultCustomerFreightTaxCodeId { get; set; }

        public int? DefaultSupplierFreightTaxCodeId { get; set; }

        public int? DefaultCustomerPriceLevelId { get; set; }

        public ISAPICompanyPreferences Clone()
        {
            return CloneAs<ISAPICompanyPreferences>();
        }

        public bool SeparateSalesIdentifiers { get; set; }

        public bool LinkQuoteToInvoice { get; set; }

        public bool AutoLogForSales { get; set; }

        public bool DeleteInvoiceQuote { get; set; }

        public bool WarnTransactionNoJobAssigned { get; set; }

        public bool AutoLogForPurchases { get; set; }

        public bool AutoLogForCheques { get; set; }

        public bool WarnDuplicateCheque { get; set; }

        /// <summary>Whether the company reports its pays through single touch payroll.</summary>
        public bool IsStpRegistered { get; set; }

        public bool AutoLogForDeposits { get; set; }

        public bool LinkQuoteToPO { get; set; }

        public bool UseDailyAging { get; set; }

        /// <summary>
        /// Aging periods default to 30, 60 and 90 days; this class does not check that they rise or
        /// are positive.
        /// </summary>
        public int DaysInFirstAgePeriod { get; set; } = 30;

        public int DaysInSecondAgePeriod { get; set; } = 60;

        public int DaysInThirdAgePeriod { get; set; } = 90;

        /// <summary>
        /// Set only by AcceptOriginalValues.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public TrackingReference<ISAPICompanyPreferences> TrackCompanyPreferences { get; private set; }

        public void AcceptOriginalValues()
        {
            // Each call replaces the previous reference with one built from a new Clone of the
            // current values.
            TrackCompanyPreferences = new TrackingReference<ISAPICompanyPreferences>(Clone());
        }

        public bool DeletePOQuote { get; set; }
    }
}
