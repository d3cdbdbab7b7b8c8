/*
 * Service contract for keeping account balances current as amounts are posted, as opening balances
 * change, or as two accounts are combined. Each call works inside the data session it is given.
 */
using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.API.EntityFinancial
{
    /// <summary>
    /// Keeps an account's balances (and those of its headers) in step with what is posted to it.
    /// </summary>
    public interface ISAPIAccountFinancialService : IService
    {
        /// <summary>
        /// The foreign amount, its currency id and the unit count are nullable and may be passed as
        /// null. The flags set the credit side, the 13th period and whether P&amp;L balances are
        /// updated.
        /// </summary>
        void UpdateAccountFinancialInfo(IDataSession ds, IAccountTreeNodeSummary accountSummary, decimal amount, decimal? amountForeign,
            int? foreignCurrencyId, bool isCredit, DateTime dateOccurred, bool is13Period, bool updatePandLBalances, decimal? unitCount);

        void OnOpeningBalanceUpdate(IDataSession dataSession, IAccount account, decimal amount, decimal amountForeign, bool pushChangeToTop);

        void UpdateEquityHistoricalBalance(IDataSession dataSession, decimal balance);

        void AddToParentOpeningBalance(IDataSession dataSession, IAccount account, decimal amount, bool isCreditAmount, bool pushChangeToTop);

        void AddToAccountCurrentBalance(IDataSession dataSession, IAccount acct, decimal amount, decimal? amountForeign, bool isCreditAmount, bool pushChangeToTop);

        void CombineAccounts(IDataSession ds, IAccountPair accountPair);
    }
}
