using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Core
{
    /// <summary>
    /// The account a company file links to one purpose (a linked account), one row a setting type.
    /// </summary>
    public class DefaultAccountSetting : EntityBase, IDefaultAccountSetting
    {
        public DefaultAccountSettingType SettingType { get; set; }

        public int? AccountId { get; set; }
    }
}
