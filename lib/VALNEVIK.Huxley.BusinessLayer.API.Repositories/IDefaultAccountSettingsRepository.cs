using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IDefaultAccountSettingsRepository
    {
        IEnumerable<IDefaultAccountSetting> GetDefaultAccounts(IUnitOfWork uow);

        /// <summary>
        /// The stored setting of that type, or null.
        /// </summary>
        IDefaultAccountSetting GetDefaultAccount(IUnitOfWork uow, DefaultAccountSettingType settingType);

        /// <summary>
        /// True when any setting links the account.
        /// </summary>
        bool IsDefaultAccount(IUnitOfWork uow, int accountId);

        /// <summary>
        /// True when the setting's account differs from the stored one of its type (or none is stored).
        /// </summary>
        bool HasChanged(IUnitOfWork uow, IDefaultAccountSetting setting);

        Account GetAccount(IUnitOfWork uow, int accountId);

        /// <summary>
        /// Writes the setting's account to the stored setting of its type (it must exist).
        /// </summary>
        void UpdateItem(IUnitOfWork uow, IDefaultAccountSetting setting);

        /// <summary>
        /// Writes the setting's account to the stored setting of its type, or stores a new setting.
        /// </summary>
        void UpdateOrInsertItem(IUnitOfWork uow, IDefaultAccountSetting setting);
    }
}
