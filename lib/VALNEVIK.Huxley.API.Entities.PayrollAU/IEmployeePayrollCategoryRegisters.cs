using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// What an employee's payroll category came to in each month of a payroll year.
    /// </summary>
    public interface IEmployeePayrollCategoryRegisters : IAggregateRoot
    {
        int Id { get; }

        int EmployeePayrollDetailsId { get; set; }

        int PayrollCategoryId { get; set; }

        PayrollCategoryType PayrollCategoryType { get; set; }

        int Year { get; set; }

        bool IsNew { get; }

        IList<IDecimalRegister> Registers { get; }
    }
}
