using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// PayrollSettings
    /// </summary>
    public interface IPayrollSettingsService : IBusinessObjectService<IPayrollSettings>
    {

        IPayrollSettings GetPayrollSettings();
    }
}
