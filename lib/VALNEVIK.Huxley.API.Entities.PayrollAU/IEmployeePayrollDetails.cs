using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// EmployeePayrollDetails
    /// </summary>
    public interface IEmployeePayrollDetails : IAggregateRoot
    {
        int Id { get; }
    }
}
