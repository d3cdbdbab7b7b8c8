/*
 * A user's preference switches, keyed by UserId, with RowVersion stored beside them. IsNew is true
 * until the record has a RecordID, and Clone copies the preferences through CloneAs.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A user's preferences; RowVersion counts the saves.
    /// </summary>
    public class UserPreferences : EntityBase, ISAPIUserPreferences
    {
        public int UserId { get; set; }

        /// <summary>
        /// Not stored; it only returns UserId under the record ID name the interface uses.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public int UserRecordId => UserId;

        public bool ShowCurrencySymbols { get; set; }

        public bool UseEasyFill { get; set; }

        public bool IncludeItemsonTimeBillingInvoices { get; set; }

        public bool UseExpandableEntryFields { get; set; }

        public bool EnterEmulatesTab { get; set; }

        public bool WarnIfCustomerHasOutstandingCredit { get; set; }

        public bool WarnIfSupplierOwesMe { get; set; }

        public bool PromptForDataBackupOnClose { get; set; }

        public bool WarnBeforeRecordingPostDatedTransactions { get; set; }

        public bool ShowFieldHelp { get; set; }

        public bool PromptForOldTaxTables { get; set; }

        public long RowVersion { get; set; }

        [NotMapped]
        public bool IsNew => RecordID == 0;

        public ISAPIUserPreferences Clone()
        {
            return CloneAs<ISAPIUserPreferences>();
        }
    }
}
