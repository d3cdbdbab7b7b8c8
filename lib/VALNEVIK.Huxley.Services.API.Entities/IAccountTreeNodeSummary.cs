using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>An account in the account tree, as the posting of journal lines needs it.</summary>
    public interface IAccountTreeNodeSummary
    {
        int Id { get; }

        bool IsCredit { get; }

        bool IsProfitAndLossAccount { get; }

        bool IsForeignCurrency { get; }

        bool IsHeader { get; }

        AccountType AccountType { get; }

        IAccountTreeNodeSummary ParentAccount { get; }

        IAccountTreeNodeSummary GetDefaultAccountBySettingType(DefaultAccountSettingType settingType);
    }
}
