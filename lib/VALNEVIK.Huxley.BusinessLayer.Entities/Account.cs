/*
 * Maps a chart-of-accounts row and keeps the values that are checked when it is saved. Several
 * columns have unmapped aliases under interface names, and the stored type codes are exposed as
 * enums. A set of tracked references holds the identifier, header flag, parent, currency, subtype
 * and both opening balances as they were when AcceptOriginalValues last ran; calling it again
 * makes the current values the new baseline. The credit-side, postable and profit and loss flags
 * are worked out from the type and flags on each read.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class Account : EntityBase, ISAPIAccount, IOriginalValueTracking
    {
        public Account()
        {
            // This runs before any object initializer or the store sets properties, so every
            // tracked reference exists from the start. They hold defaults, such as a null
            // identifier, a false header flag and zero balances, until AcceptOriginalValues is
            // called again.
            AcceptOriginalValues();
        }

        public string Identifier { get; set; }

        public string AccountName { get; set; }

        public long AccountNumber { get; set; }

        public short AcctType { get; set; }

        public short SubAcctType { get; set; }

        public int ChartLevel { get; set; }

        public bool IsHeader { get; set; }

        public int? ParentPtr { get; set; }

        public int? TaxCodeRecordId { get; set; }

        /// <summary>
        /// Unmapped alias of TaxCodeRecordId, so only one column is stored and both names read and
        /// write the same value.
        /// </summary>
        [NotMapped]
        public int? TaxCodeId
        {
            get { return TaxCodeRecordId; }
            set { TaxCodeRecordId = value; }
        }

        public short ClassificationForStatementOfCashFlow { get; set; }

        public string AccountantLinkCode { get; set; }

        public bool IsVisible { get; set; } = true;

        public bool IsSystem { get; set; }

        public bool IsImmutable { get; set; }

        public bool PostingDisabled { get; set; }

        public bool ReportSubtotal { get; set; }

        public string AccountDescription { get; set; }

        public int? ForeignCurrencyId { get; set; }

        public AccountBankDetail AccountBankDetail { get; set; }

        /// <summary>
        /// Explicit interface member whose setter casts, so assigning an IAccountBankDetail that is
        /// not an AccountBankDetail throws InvalidCastException, while null passes through.
        /// </summary>
        IAccountBankDetail IAccount.BankingDetails
        {
            get { return AccountBankDetail; }
            set { AccountBankDetail = (AccountBankDetail)value; }
        }

        /// <summary>
        /// Enum view of the stored short AcctType; the getter and setter cast between them, so both
        /// always hold the same value.
        /// </summary>
        [NotMapped]
        public AccountType AccountType
        {
            get { return (AccountType)AcctType; }
            set { AcctType = (short)value; }
        }

        [NotMapped]
        public SubAccountType SubType
        {
            get { return (SubAccountType)SubAcctType; }
            set { SubAcctType = (short)value; }
        }

        public DateTime? LastReconcileDate { get; set; }

        /// <summary>
        /// Whether the account grows with credits (liabilities, equity, income) rather than debits.
        /// </summary>
        [NotMapped]
        public bool IsCredit
        {
            get
            {
                // Any type outside these four cases, Expense or CostOfSales for example, counts as
                // a debit account.
                switch (AccountType)
                {
                    case AccountType.Liability:
                    case AccountType.Equity:
                    case AccountType.Income:
                    case AccountType.OtherIncome:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Alias of ChartLevel, under the same single-column rule as TaxCodeId.
        /// </summary>
        [NotMapped]
        public int Level
        {
            get { return ChartLevel; }
            set { ChartLevel = value; }
        }

        /// <summary>
        /// Alias of ParentPtr, the stored parent account pointer.
        /// </summary>
        [NotMapped]
        public int? ParentAccountId
        {
            get { return ParentPtr; }
            set { ParentPtr = value; }
        }

        /// <summary>
        /// Stored in the OpeningBalance column under another property name, because the name
        /// OpeningBalance is taken by the unmapped wrapper, whose lambdas read and write this
        /// value.
        /// </summary>
        [Column("OpeningBalance")]
        public decimal OpeningBalanceValue { get; set; }

        /// <summary>The opening balance as the services change it (OpeningBalance.Value += ...).</summary>
        [NotMapped]
        public VALNEVIK.Huxley.API.Core.IMutableAmount OpeningBalance =>
            new VALNEVIK.Huxley.API.Core.MutableAmount(() => OpeningBalanceValue, v => OpeningBalanceValue = v);

        public decimal OpeningBalanceForeign { get; set; }

        /// <summary>
        /// The opening balance carried over from a converted company file.
        /// </summary>
        public decimal ConversionOpeningBalance { get; set; }

        /// <summary>
        /// Only detail accounts take postings.
        /// </summary>
        [NotMapped]
        public bool IsPostable
        {
            // Posting disabled also blocks postings, so a detail account is postable only when
            // both flags are false.
            get { return !IsHeader && !PostingDisabled; }
        }

        /// <summary>
        /// Whether the account belongs to the profit and loss (income, cost of sales and expense accounts) rather
        /// than the balance sheet.
        /// </summary>
        [NotMapped]
        public bool IsProfitAndLossAccount
        {
            get
            {
                switch (AccountType)
                {
                    case AccountType.Income:
                    case AccountType.CostOfSales:
                    case AccountType.Expense:
                    case AccountType.OtherIncome:
                    case AccountType.OtherExpense:
                        return true;
                    default:
                        return false;
                }
            }
        }

        [NotMapped]
        public bool IsBalanceSheetAccount
        {
            // Plain negation, so any account type outside the five profit and loss cases falls on
            // the balance sheet.
            get { return !IsProfitAndLossAccount; }
        }

        /// <summary>
        /// The tracked references have private setters and are replaced only together, by
        /// AcceptOriginalValues; between calls they keep the values from the last call.
        /// </summary>
        [NotMapped]
        public TrackingReference<string> TrackedIdentifier { get; private set; }

        [NotMapped]
        public TrackingReference<bool> TrackedIsHeader { get; private set; }

        [NotMapped]
        public TrackingReference<int?> TrackedParentId { get; private set; }

        [NotMapped]
        public TrackingReference<int?> TrackedCurrencyId { get; private set; }

        [NotMapped]
        public TrackingReference<SubAccountType> TrackedSubType { get; private set; }

        [NotMapped]
        public TrackingReference<decimal> TrackedOpeningBalance { get; private set; }

        [NotMapped]
        public TrackingReference<decimal> TrackedOpeningBalanceForeign { get; private set; }

        /// <summary>
        /// A stored header account that is now being saved as a detail account.
        /// </summary>
        [NotMapped]
        public bool IsSwitchedFromHeaderAccount
        {
            // Example: an account read as a header (tracked true) whose IsHeader is now false
            // gives true, while a new account gives false whatever its flags.
            get { return !IsNew && TrackedIsHeader != null && TrackedIsHeader.Value && !IsHeader; }
        }

        /// <summary>
        /// Adds an amount to the opening balance: a credit amount raises the balance of a credit account and
        /// lowers that of a debit account, and the other way round for a debit amount.
        /// </summary>
        public void AddToOpenBalance(decimal amount, bool isCredit)
        {
            // Example: for an Income account, AddToOpenBalance(100, true) adds 100 and
            // AddToOpenBalance(100, false) takes 100 off; for an Expense account the signs swap.
            OpeningBalanceValue += isCredit == IsCredit ? amount : -amount;
        }

        /// <summary>
        /// Takes a snapshot of the current values; the opening balance is read from
        /// OpeningBalanceValue directly, not through the wrapper.
        /// </summary>
        public void AcceptOriginalValues()
        {
            TrackedIdentifier = new TrackingReference<string>(Identifier);
            TrackedIsHeader = new TrackingReference<bool>(IsHeader);
            TrackedParentId = new TrackingReference<int?>(ParentAccountId);
            TrackedCurrencyId = new TrackingReference<int?>(ForeignCurrencyId);
            TrackedSubType = new TrackingReference<SubAccountType>(SubType);
            TrackedOpeningBalance = new TrackingReference<decimal>(OpeningBalanceValue);
            TrackedOpeningBalanceForeign = new TrackingReference<decimal>(OpeningBalanceForeign);
        }

        public ISAPIAccount Clone()
        {
            return CloneAs<ISAPIAccount>();
        }
    }
}
