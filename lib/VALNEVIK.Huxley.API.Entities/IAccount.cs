using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// An account of the chart of accounts: a header groups the accounts below it (one level deeper), a detail
    /// account takes postings.
    /// </summary>
    public interface IAccount : IAggregateRoot
    {
        int Id { get; }

        string Identifier { get; set; }

        string AccountName { get; set; }

        long AccountNumber { get; set; }

        AccountType AccountType { get; set; }

        SubAccountType SubType { get; set; }

        bool IsHeader { get; set; }

        bool IsCredit { get; }

        int Level { get; set; }

        int? ParentAccountId { get; set; }

        int? TaxCodeId { get; set; }

        bool IsVisible { get; set; }

        bool IsSystem { get; set; }

        int? ForeignCurrencyId { get; set; }

        DateTime? LastReconcileDate { get; set; }

        IMutableAmount OpeningBalance { get; }

        decimal OpeningBalanceForeign { get; set; }

        bool IsPostable { get; }

        bool IsProfitAndLossAccount { get; }

        bool IsBalanceSheetAccount { get; }

        IAccountBankDetail BankingDetails { get; set; }

        /// <summary>Where the account's movements show in the statement of cash flows (0 none, 1 operating, 2 investing, 3 financing).</summary>
        short ClassificationForStatementOfCashFlow { get; set; }

        /// <summary>The code that links the account to the accountant's chart of accounts, if any.</summary>
        string AccountantLinkCode { get; set; }
    }
}
