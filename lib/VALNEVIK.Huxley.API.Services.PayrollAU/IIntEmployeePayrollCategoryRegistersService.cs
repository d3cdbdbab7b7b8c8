using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// The published side of the EmployeePayrollCategoryRegisters service.
    /// </summary>
    public interface IIntEmployeePayrollCategoryRegistersService : IEmployeePayrollCategoryRegistersService, IIntBusinessObjectService<IEmployeePayrollCategoryRegisters>
    {
    }
}
