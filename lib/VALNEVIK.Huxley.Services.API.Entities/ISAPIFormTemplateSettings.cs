/*
 * Service-side form template settings that add only cloning to IFormTemplateSettings.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Forms;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIFormTemplateSettings : IFormTemplateSettings, ICloneable<ISAPIFormTemplateSettings>
    {
    }
}
