using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Enums.Payroll;

namespace VALNEVIK.Huxley.API.Services.PayrollNZ
{
    /// <summary>
    /// A pay worked out by the NZ payroll, recorded as an employee payment: its bank account, employee, period, journal
    /// lines and the bank accounts the net pay goes to.
    /// </summary>
    public interface INZEmployeePaymentEvent
    {
        int AccountId { get; set; }

        int ExternalId { get; set; }

        string CardFirstName { get; set; }

        string CardLastName { get; set; }

        decimal CachedAmount { get; set; }

        DateTime DateOccurred { get; set; }

        string Description { get; set; }

        PaymentMethodEmployee EmployeePaymentMethod { get; set; }

        string Memo { get; set; }

        decimal NumberOfPayPeriods { get; set; }

        DateTime PayPeriodStart { get; set; }

        DateTime PayPeriodEnd { get; set; }

        IEnumerable<INZEmployeePaymentEventLine> NZEmployeePaymentEventLines { get; set; }

        IEnumerable<INZEmployeeAllocation> EmployeeAllocations { get; set; }
    }
}
