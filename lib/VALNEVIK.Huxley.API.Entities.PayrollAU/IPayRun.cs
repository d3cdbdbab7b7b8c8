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

        DateTime PaymentDate { get; set; }

        DateTime PayPeriodStart { get; set; }

        DateTime PayPeriodEnd { get; set; }

        /// <summary>The pay periods the pay run pays.</summary>
        int StandardPayPeriod { get; set; }

        /// <summary>The pay periods of leave paid in advance.</summary>
        int LeaveInAdvancePeriod { get; set; }
    }
}
