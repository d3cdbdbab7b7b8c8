/*
 * Declares an updater that applies a company preference list to smart email preference settings,
 * with a flag for cloud files.
 */
using System.Xml.Linq;

namespace VALNEVIK.Huxley.Services.Core.SmartEmailPreferences
{
    public interface ISmartEmailPreferencesSettingUpdater
    {
        void UpdateSmartEmailPreferencesSetting( bool isCloud, XElement companypreferenceList,  ISmartEmailPreferencesSetting smartEmailPreferencesSetting);
    }
}
