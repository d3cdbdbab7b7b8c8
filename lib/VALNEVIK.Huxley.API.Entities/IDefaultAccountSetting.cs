using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The account a company file uses by default for one purpose.
    /// </summary>
    public interface IDefaultAccountSetting
    {
        DefaultAccountSettingType SettingType { get; }

        int? AccountId { get; set; }
    }
}
