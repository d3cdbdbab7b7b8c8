/*
 * Service-side form payment settings that add only cloning to IFormPaymentSettings.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Forms;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIFormPaymentSettings : IFormPaymentSettings, ICloneable<ISAPIFormPaymentSettings>
    {
    }
}
