using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.TimeBilling
{
    /// <summary>
    /// An activity slip of the company file: units of an activity done by an employee or supplier (the provider),
    /// for a customer and job, at a rate.
    /// </summary>
    public interface IActivitySlip : IAggregateRoot
    {
        int Id { get; }

        string Identifier { get; set; }

        string EventId { get; set; }

        DateTime Date { get; set; }

        int ProviderCardId { get; set; }

        int ActivityId { get; set; }

        int? CustomerId { get; set; }

        int? JobId { get; set; }

        int? HourlySalaryPayrollCategoryId { get; set; }

        decimal UnitCount { get; set; }

        decimal Rate { get; set; }

        string Notes { get; set; }

        decimal AdjustmentCount { get; set; }

        decimal AdjustmentAmount { get; set; }

        decimal AlreadyBilledAmount { get; set; }

        decimal AlreadyBilledCount { get; set; }

        decimal PaidToEmployeeAmount { get; set; }
    }
}
