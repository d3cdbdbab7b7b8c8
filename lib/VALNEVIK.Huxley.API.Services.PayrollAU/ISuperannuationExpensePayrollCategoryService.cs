using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// SuperannuationExpensePayrollCategory
    /// </summary>
    public interface ISuperannuationExpensePayrollCategoryService : IBusinessObjectService<ISuperannuationExpensePayrollCategory>
    {
    }
}
