using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The service side of an employee payroll category registers.
    /// </summary>
    public interface ISAPIEmployeePayrollCategoryRegisters : IEmployeePayrollCategoryRegisters, ICloneable<ISAPIEmployeePayrollCategoryRegisters>
    {
    }
}
