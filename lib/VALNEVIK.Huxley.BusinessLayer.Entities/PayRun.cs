/*
 * Holds a pay run's dates, employee filter and timesheet selections, exposes them to IPayRun
 * through explicit members, and is copied by CloneAs.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using System;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A pay run of the company file.
    /// </summary>
    public class PayRun : EntityBase, ISAPIPayRun
    {
        public int? EmployeeId { get; set; }

        public DateTime PaymentDate { get; set; }

        public DateTime PayPeriodStart { get; set; }

        public DateTime PayPeriodEnd { get; set; }

        public int StandardPayPeriod { get; set; } = 1;

        public int LeaveInAdvancePeriod { get; set; }

        public ProcessPayrollEmployeeFilter ProcessPayrollEmployeeFilter { get; set; }

        public List<PayRunTimesheetSelection> TimesheetSelections { get; set; } = new List<PayRunTimesheetSelection>();

        /// <summary>
        /// Explicit, so the filter is reached as Filter only through IPayRun.
        /// </summary>
        IProcessPayrollEmployeeFilter IPayRun.Filter => ProcessPayrollEmployeeFilter;

        /// <summary>
        /// A new InterfaceList over TimesheetSelections is made on each read, so changes made
        /// through it reach the mapped list.
        /// </summary>
        IList<IPayRunTimesheetSelection> IPayRun.Lines => new InterfaceList<IPayRunTimesheetSelection, PayRunTimesheetSelection>(TimesheetSelections);

        public ISAPIPayRun Clone()
        {
            return CloneAs<ISAPIPayRun>();
        }
    }
}
