using System.Collections.Generic;
using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A pay run of the company file.
    /// </summary>
    public interface IPayRun : IAggregateRoot
    {
        int Id { get; }

        int? EmployeeId { get; set; }

        IProcessPayrollEmployeeFilter Filter { get; }

        IList<IPayRunTimesheetSelection> Lines { get; }
    }
}
