using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.API.Services.Core
{
    /// <summary>
    /// The accounts a company file uses by default for each purpose (retained earnings, current earnings...).
    /// </summary>
    public interface IDefaultAccountSettingsService : IService
    {
        IEnumerable<IDefaultAccountSetting> GetDefaultAccounts();

        IDefaultAccountSetting GetDefaultAccount(DefaultAccountSettingType defaultAccountSettingType);

        void UpdateOrInsertDefaultAccount(DefaultAccountSettingType defaultAccountSettingType, int? accointId);

        void InitializeDefaultAccounts(IEnumerable<IDefaultAccountSetting> defaultAccounts);
    }
}
