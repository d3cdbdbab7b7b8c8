/*
 * Adds session-bound reads of all default accounts and a check of whether an account id is one. It
 * also adds a lookup by setting type and a bulk update, neither taking a session.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.Services.API.Core
{
    public interface ISAPIDefaultAccountSettingsService : IDefaultAccountSettingsService, IValidator
    {
        IEnumerable<IDefaultAccountSetting> GetDefaultAccounts(IDataSession ds);

        IDefaultAccountSetting GetDefaultAccount(DefaultAccountSettingType defaultAccountSettingType);

        bool IsDefaultAccount(IDataSession ds, int accountId);

        void UpdateDefaultAccounts(IEnumerable<IDefaultAccountSetting> defaultAccounts);
    }
}
