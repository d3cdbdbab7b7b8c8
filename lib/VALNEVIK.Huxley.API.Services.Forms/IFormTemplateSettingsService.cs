using VALNEVIK.Huxley.API.Forms;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Forms
{
    /// <summary>
    /// The templates that forms are laid out with.
    /// </summary>
    public interface IFormTemplateSettingsService : IBusinessObjectService<IFormTemplateSettings>
    {
        IFormTemplateSettings GetTemplateSettingsByName(string templateName);

        IFormTemplateSettings GetDefaultTemplateSettings();
    }
}
