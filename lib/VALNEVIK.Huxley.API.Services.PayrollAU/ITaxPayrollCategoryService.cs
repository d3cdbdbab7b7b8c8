using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// TaxPayrollCategory
    /// </summary>
    public interface ITaxPayrollCategoryService : IBusinessObjectService<ITaxPayrollCategory>
    {
    }
}
