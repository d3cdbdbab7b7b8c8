namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// How one user likes the product to behave.
    /// </summary>
    public interface IUserPreferences : VALNEVIK.Huxley.API.Core.IDomainObject
    {
        int UserId { get; set; }

        bool ShowCurrencySymbols { get; set; }

        bool UseEasyFill { get; set; }

        /// <summary>Whether time billing invoices may also hold item lines.</summary>
        bool IncludeItemsonTimeBillingInvoices { get; set; }

        bool UseExpandableEntryFields { get; set; }

        bool EnterEmulatesTab { get; set; }

        bool WarnIfCustomerHasOutstandingCredit { get; set; }

        bool WarnIfSupplierOwesMe { get; set; }

        bool PromptForDataBackupOnClose { get; set; }

        bool WarnBeforeRecordingPostDatedTransactions { get; set; }

        bool ShowFieldHelp { get; set; }

        bool PromptForOldTaxTables { get; set; }

        /// <summary>The user whose preferences these are.</summary>
        int UserRecordId { get; }
    }
}
