using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The linked accounts of a company file.
    /// </summary>
    public class DefaultAccountSettingsRepository : IDefaultAccountSettingsRepository
    {
        private static Table<DefaultAccountSetting> Table(IUnitOfWork uow)
        {
            return ((HuxleyDataContext)uow).GetTable<DefaultAccountSetting>();
        }

        public IEnumerable<IDefaultAccountSetting> GetDefaultAccounts(IUnitOfWork uow)
        {
            return Table(uow).OrderBy(s => s.SettingType).ToList();
        }

        /// <summary>
        /// The setting of the type; a setting that links no account when the file has no row for it yet.
        /// </summary>
        public IDefaultAccountSetting GetDefaultAccount(IUnitOfWork uow, DefaultAccountSettingType settingType)
        {
            return Table(uow).FirstOrDefault(s => s.SettingType == settingType)
                ?? new DefaultAccountSetting { SettingType = settingType };
        }

        public bool IsDefaultAccount(IUnitOfWork uow, int accountId)
        {
            return Table(uow).Any(s => s.AccountId == accountId);
        }

        public bool HasChanged(IUnitOfWork uow, IDefaultAccountSetting setting)
        {
            var settingType = setting.SettingType;
            var stored = Table(uow).Where(s => s.SettingType == settingType).Select(s => new { s.AccountId }).FirstOrDefault();
            return stored == null || stored.AccountId != setting.AccountId;
        }

        public Account GetAccount(IUnitOfWork uow, int accountId)
        {
            return ((HuxleyDataContext)uow).GetTable<Account>().FirstOrDefault(a => a.RecordID == accountId);
        }

        /// <summary>
        /// Stores the setting's account (the file's first row of the type when it has none yet, as GetDefaultAccount
        /// hands out an unstored setting for a type without a row).
        /// </summary>
        public void UpdateItem(IUnitOfWork uow, IDefaultAccountSetting setting)
        {
            UpdateOrInsertItem(uow, setting);
        }

        public void UpdateOrInsertItem(IUnitOfWork uow, IDefaultAccountSetting setting)
        {
            var settingType = setting.SettingType;
            var stored = Table(uow).FirstOrDefault(s => s.SettingType == settingType);
            if (stored == null)
            {
                Table(uow).InsertOnSubmit(new DefaultAccountSetting { SettingType = settingType, AccountId = setting.AccountId });
            }
            else
            {
                stored.AccountId = setting.AccountId;
            }
        }
    }
}
