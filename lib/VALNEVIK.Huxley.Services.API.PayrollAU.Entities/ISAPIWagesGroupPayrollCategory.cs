using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>
    /// The service side of a wages group payroll category.
    /// </summary>
    public interface ISAPIWagesGroupPayrollCategory : IWagesGroupPayrollCategory, ICloneable<ISAPIWagesGroupPayrollCategory>
    {
    }
}
