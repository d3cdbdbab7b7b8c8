using System;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>The company file's preferences.</summary>
    public interface ICompanyPreferences : VALNEVIK.Huxley.API.Core.IDomainObject
    {
        /// <summary>Whether a line without a job is warned about.</summary>
        bool WarnTransactionNoJobAssigned { get; }

        bool UseHybridLayout { get; set; }

        /// <summary>Whether stock may go below zero.</summary>
        bool AllowNegativeInventory { get; }

        bool LockPeriods { get; }

        bool UseMultiCurrency { get; }

        DateTime? LockDate { get; }

        bool ChangeableTransactions { get; }

        bool WarnDuplicateInvoice { get; }

        /// <summary>Whether a sale, order or quote that takes a customer over its credit limit is warned about.</summary>
        bool UseCreditLimitWarning { get; }

        bool WarnDuplicateCheque { get; set; }

        PreferencesWarnForDuplicateOnSaleAction DuplicateSaleWarningType { get; }

        bool WarnDuplicatePO { get; }

        PreferencesWarnForDuplicateOnPurchasesAction DuplicatePurchaseWarningType { get; }

        /// <summary>Whether a purchase from a supplier without an ABN is warned about.</summary>
        bool WarnVendorHasNoABN { get; }

        bool SeparateSalesIdentifiers { get; }

        bool LinkQuoteToInvoice { get; }

        bool AutoLogForSales { get; }

        bool AutoLogForDeposits { get; }

        bool UseTimesheets { get; }

        PreferencesUseTimesheetsAction UseTimesheetsAction { get; }

        /// <summary>Whether accounts are identified by free text (up to ten characters) instead of "1-1200" numbers.</summary>
        bool UseAlphaAccountIdentifier { get; }

        /// <summary>Whether balances are aged by days (the three periods below) instead of by months.</summary>
        bool UseDailyAging { get; }

        int DaysInFirstAgePeriod { get; }

        int DaysInSecondAgePeriod { get; }

        int DaysInThirdAgePeriod { get; }

        /// <summary>Whether transactions are tracked by category (turned on by the first category).</summary>
        bool TrackCategories { get; set; }

        PreferencesUseCategoryTrackingAction RequireCategory { get; set; }
    }
}
