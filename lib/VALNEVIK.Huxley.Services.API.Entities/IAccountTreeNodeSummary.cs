using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>An account in the account tree, as the posting of journal lines needs it.</summary>
    public interface IAccountTreeNodeSummary
    {
        int Id { get; }

        bool IsCredit { get; }

        bool IsProfitAndLossAccount { get; }

        bool IsForeignCurrency { get; }

        IAccountTreeNodeSummary ParentAccount { get; }

        IAccountTreeNodeSummary GetDefaultAccountBySettingType(DefaultAccountSettingType settingType);
    }
}
