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

        /// <summary>The first day of the timesheet week (its start date).</summary>
        DateTime DateStart { get; }

        bool Selected { get; set; }
    }
}
