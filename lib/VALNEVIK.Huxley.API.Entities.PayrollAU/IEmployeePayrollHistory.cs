using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// An employee payroll history of the company file.
    /// </summary>
    public interface IEmployeePayrollHistory : IAggregateRoot
    {
        int Id { get; }

        int EmployeeId { get; set; }

        int PayrollYear { get; set; }

        int PayrollPeriod { get; set; }

        IDictionary<IEmployeePayrollHistoryIndex, decimal> Amount { get; }
    }
}
