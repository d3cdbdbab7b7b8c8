using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// HourlyGroupPayrollCategory
    /// </summary>
    public interface IHourlyGroupPayrollCategoryService : IBusinessObjectService<IHourlyGroupPayrollCategory>
    {
    }
}
