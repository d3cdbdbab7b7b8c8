using System;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A timesheet week of an employee, chosen (or not) for a pay run.
    /// </summary>
    public interface IPayRunTimesheetSelection
    {
        int EmployeeId { get; set; }

        DateTime StartDate { get; set; }

        bool Selected { get; set; }
    }
}
