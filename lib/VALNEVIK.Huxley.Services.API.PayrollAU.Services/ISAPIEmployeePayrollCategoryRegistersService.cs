using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of the payroll category registers.
    /// </summary>
    public interface ISAPIEmployeePayrollCategoryRegistersService : IEmployeePayrollCategoryRegistersService
    {
        bool HasReferenceToPayrollCategory(IDataSession ds, int payrollCategoryId);
    }
}
