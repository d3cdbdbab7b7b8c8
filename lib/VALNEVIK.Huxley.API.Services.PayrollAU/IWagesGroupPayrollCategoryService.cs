using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// WagesGroupPayrollCategory
    /// </summary>
    public interface IWagesGroupPayrollCategoryService : IBusinessObjectService<IWagesGroupPayrollCategory>
    {
    }
}
