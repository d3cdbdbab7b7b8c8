/*
 * Records the hours an employee worked on one date under an hourly wages category, optionally for
 * a customer and a job, with notes.
 */
using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A timesheet entry of the company file.
    /// </summary>
    public interface ITimesheetEntry : IAggregateRoot
    {
        int Id { get; }

        int EmployeeId { get; set; }

        int HourlyWagesPayrollCategoryId { get; set; }

        int? CustomerId { get; set; }

        int? JobId { get; set; }

        string Notes { get; set; }

        DateTime Date { get; set; }

        decimal Hours { get; set; }

        /// <summary>
        /// Hours already paid, kept apart from the Hours worked.
        /// </summary>
        decimal HoursPaid { get; set; }
    }
}
