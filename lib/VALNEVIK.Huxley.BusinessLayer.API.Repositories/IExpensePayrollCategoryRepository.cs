using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// ExpensePayrollCategory
    /// </summary>
    public interface IExpensePayrollCategoryRepository : IRepository<ISAPIExpensePayrollCategory>
    {
    }
}
