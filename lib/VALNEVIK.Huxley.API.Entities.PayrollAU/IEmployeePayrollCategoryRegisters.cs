using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// EmployeePayrollCategoryRegisters
    /// </summary>
    public interface IEmployeePayrollCategoryRegisters : IAggregateRoot
    {
        int Id { get; }
    }
}
