using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of the payroll category registers.
    /// </summary>
    public interface ISAPIEmployeePayrollCategoryRegistersService : IEmployeePayrollCategoryRegistersService
    {
        bool HasReferenceToPayrollCategory(IDataSession ds, int payrollCategoryId);

        IEnumerable<IEmployeePayrollCategoryRegisters> GetRegistersByEmployeePayrollDetails(IDataSession ds, IEnumerable<int> employeePayrollDetailsIds);

        bool DeleteItem(IDataSession ds, IEmployeePayrollCategoryRegisters item);
    }
}
