/*
 * Carries the company file's settings as flat storage. It holds setup and purge flags, purge
 * dates, last-used journal and document numbers, default cards, rates and payment methods, linked
 * payment accounts, layouts and the currency display format. It also holds numbering prefixes and
 * one business-day flag per weekday. No property carries logic or checks; IsNew is the only
 * derived value. Clone returns the result of CloneAs typed as ISAPICompanySettings.
 */
using System;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The company file's settings: journal numbering, purge dates, currency format, business days, default
    /// layouts and accounts (one record).
    /// </summary>
    public class CompanySettings : EntityBase, ISAPICompanySettings
    {
        /// <summary>
        /// True only while RecordID is 0; it is computed and not stored.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public bool IsNew => RecordID == 0;

        public bool CoInfo { get; set; }

        public bool GLLinks { get; set; }

        public bool GLBalances { get; set; }

        public bool ARLinks { get; set; }

        public bool ARBalances { get; set; }

        public bool APLinks { get; set; }

        public bool APBalances { get; set; }

        public bool IBoxPacking { get; set; }

        public bool IBoxUnpacked { get; set; }

        public bool Purge13 { get; set; }

        public bool UsedTransAssist { get; set; }

        public bool PurgeInvoice13 { get; set; }

        public bool PurgePurchase13 { get; set; }

        public bool PurgeInvDetail13 { get; set; }

        public bool PurgePurchDetail13 { get; set; }

        public string OscId { get; set; }

        public string BackupDirName { get; set; }

        /// <summary>
        /// Each Last...Number property holds the last number of one series; this class does not
        /// advance them.
        /// </summary>
        public int LastGeneralJournalNumber { get; set; }

        public int LastSalesJournalNumber { get; set; }

        public int LastPurchJournalNumber { get; set; }

        public int LastCashDispNumber { get; set; }

        public int LastCashReceiptNumber { get; set; }

        public int LastInventoryJournalNumber { get; set; }

        public int LastSaleInvoiceNumber { get; set; }

        public int LastPurchInvoiceNumber { get; set; }

        public DateTime? PurgeDate { get; set; }

        public DateTime? LastBackupDate { get; set; }

        public bool NeedTALExport { get; set; }

        /// <summary>
        /// Unlike the other last-number counters, this one is a decimal.
        /// </summary>
        public decimal LastSlipNumber { get; set; }

        public DateTime? LastVerificationDate { get; set; }

        public int LastReceiptNumber { get; set; }

        public int? DefaultSalespersonRecordId { get; set; }

        public int? DefaultCustomerAccountRecordId { get; set; }

        public int? DefaultSupplierAccountRecordId { get; set; }

        public decimal DefaultCustomerBillingRate { get; set; }

        public decimal DefaultSupplierBillingRate { get; set; }

        public decimal DefaultSupplierCostPerHour { get; set; }

        /// <summary>
        /// Layout choices are stored as short values with no mapping in this class.
        /// </summary>
        public short DefaultSaleLayout { get; set; }

        public short DefaultPurchaseLayout { get; set; }

        public int AOEntityId { get; set; }

        public int? AOAccountantId { get; set; }

        public int? DefaultCustomerPaymentMethodRecordId { get; set; }

        public int? DefaultSupplierPaymentMethodRecordId { get; set; }

        public int LastPaymentNumber { get; set; }

        public DateTime? PurgeSalesDate { get; set; }

        public DateTime? PurgePurchasesDate { get; set; }

        public DateTime? PurgeSaleDetailsDate { get; set; }

        public DateTime? PurgePurchaseDetailsDate { get; set; }

        public int? SuperPaymentAccountRecordId { get; set; }

        public int OSCConnectionId { get; set; }

        public int? ACHPaymentAccountRecordId { get; set; }

        public short NumberCurrentIBoxConnections { get; set; }

        public string CurrencyFormatCode { get; set; }

        public string CurrencyFormatName { get; set; }

        public string CurrencyFormatSymbol { get; set; }

        /// <summary>
        /// Kept as raw ints; this class gives them no enum type or range check.
        /// </summary>
        public int CurrencyFormatPositionOfCurrencySymbolInternal { get; set; }

        public int CurrencyFormatNegativeNumberFormatInternal { get; set; }

        public string CurrencyFormatDecimalSymbol { get; set; }

        public bool CurrencyFormatDisplayLeadingZeros { get; set; }

        /// <summary>
        /// Digit counts for the currency display format are plain ints with no range check here.
        /// </summary>
        public int CurrencyFormatNumberOfDigitsAfterDecimal { get; set; }

        public string CurrencyFormatDigitGroupingSymbol { get; set; }

        public int CurrencyFormatNumberOfDigitsInGroup { get; set; }

        public bool BackupTemplate { get; set; }

        public bool DisplayFormFilter { get; set; }

        public bool DisableProcessPayrollWarning { get; set; }

        public string GeneralAccountingPrefix { get; set; }

        public string CashReceiptPrefix { get; set; }

        public string InventoryPrefix { get; set; }

        public bool Lock13 { get; set; }

        /// <summary>
        /// One independent flag per weekday; nothing here requires any of them to be true.
        /// </summary>
        public bool IsSundayBusinessDay { get; set; }

        public bool IsMondayBusinessDay { get; set; }

        public bool IsTuesdayBusinessDay { get; set; }

        public bool IsWednesdayBusinessDay { get; set; }

        public bool IsThursdayBusinessDay { get; set; }

        public bool IsFridayBusinessDay { get; set; }

        public bool IsSaturdayBusinessDay { get; set; }

        public bool ExcludeARLForms { get; set; }

        public ISAPICompanySettings Clone()
        {
            return CloneAs<ISAPICompanySettings>();
        }
    }
}
