using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>
    /// The service side of an expense payroll category.
    /// </summary>
    public interface ISAPIExpensePayrollCategory : IExpensePayrollCategory, ICloneable<ISAPIExpensePayrollCategory>
    {
    }
}
