/*
 * One timesheet entry: an employee's hours on a date against an hourly wages category, with an
 * optional customer and job, notes, and HoursPaid kept beside Hours.
 */
using System;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A timesheet entry of the company file.
    /// </summary>
    public class TimesheetEntry : EntityBase, ISAPITimesheetEntry
    {
        public ISAPITimesheetEntry Clone()
        {
            return CloneAs<ISAPITimesheetEntry>();
        }

        public int EmployeeId { get; set; }

        public int HourlyWagesPayrollCategoryId { get; set; }

        public int? CustomerId { get; set; }

        public int? JobId { get; set; }

        public string Notes { get; set; }

        public DateTime Date { get; set; }

        public decimal Hours { get; set; }

        public decimal HoursPaid { get; set; }
    }
}
