/*
 * Reads the registers of one employee's payroll details for a year, or those of several at once in
 * one call. It also builds new registers from an existing set for given payroll details, and
 * checks whether any registers exist.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// The running totals of each employee's payroll categories.
    /// </summary>
    public interface IEmployeePayrollCategoryRegistersService : IBusinessObjectService<IEmployeePayrollCategoryRegisters>
    {
        IEnumerable<IEmployeePayrollCategoryRegisters> GetRegistersByEmployeePayrollDetailsAndYear(int employeePayrollDetailsId, int year);

        IEnumerable<IEmployeePayrollCategoryRegisters> GetRegistersByEmployeePayrollDetailsAndYear(IEnumerable<int> employeePayrollDetailsIds, int year);

        IEmployeePayrollCategoryRegisters GetNewItem(IEmployeePayrollCategoryRegisters registers, int employeePayrollDetailsId);

        bool HasRegisters();
    }
}
