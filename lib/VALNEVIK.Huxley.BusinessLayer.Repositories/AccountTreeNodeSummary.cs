using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// An account in the account tree as the posting code needs it: its side, whether it is a profit-and-loss
    /// or foreign-currency account, its parent, and the company's default accounts.
    /// </summary>
    public class AccountTreeNodeSummary : IAccountTreeNodeSummary
    {
        private readonly IDictionary<DefaultAccountSettingType, IAccountTreeNodeSummary> _defaultAccounts;

        public AccountTreeNodeSummary(int id, bool isCredit, bool isProfitAndLossAccount, bool isForeignCurrency,
            IDictionary<DefaultAccountSettingType, IAccountTreeNodeSummary> defaultAccounts)
        {
            Id = id;
            IsCredit = isCredit;
            IsProfitAndLossAccount = isProfitAndLossAccount;
            IsForeignCurrency = isForeignCurrency;
            _defaultAccounts = defaultAccounts;
        }

        public int Id { get; }

        public bool IsCredit { get; }

        public bool IsProfitAndLossAccount { get; }

        public bool IsForeignCurrency { get; }

        public bool IsHeader { get; set; }

        public AccountType AccountType { get; set; }

        public IAccountTreeNodeSummary ParentAccount { get; set; }

        public IAccountTreeNodeSummary GetDefaultAccountBySettingType(DefaultAccountSettingType settingType)
        {
            IAccountTreeNodeSummary account;
            return _defaultAccounts.TryGetValue(settingType, out account) ? account : null;
        }
    }
}
