using System.Collections.Generic;
using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// PayRun
    /// </summary>
    public interface IPayRun : IAggregateRoot
    {
        int Id { get; }

        int? EmployeeId { get; set; }

        IProcessPayrollEmployeeFilter Filter { get; }

        IList<IPayRunTimesheetSelection> Lines { get; }
    }
}
