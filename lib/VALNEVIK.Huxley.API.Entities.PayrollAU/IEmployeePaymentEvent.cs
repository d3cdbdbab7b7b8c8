using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// The business event that pays an employee: its lines (wages, tax, deductions, super, entitlements,
    /// expenses) and the net amount paid out of the account, split between the employee's bank accounts.
    /// </summary>
    public interface IEmployeePaymentEvent : IBaseTransferEvent
    {
        int? CardId { get; set; }

        string CardLastName { get; set; }

        string CardFirstName { get; set; }

        string CardCompanyName { get; set; }

        int? CategoryId { get; set; }

        IList<IEmployeePaymentEventLineBase> Lines { get; }

        IDictionary<int, IEmployeePaymentEventAllocation> EmployeePaymentEventAllocations { get; }

        IList<IPayRunTimeAllocationData> TimeAllocationData { get; }

        IMutableAmount AllocatedAmount { get; }

        /// <summary>The single touch payroll pay run the pay was reported in.</summary>
        Guid PayRunId { get; set; }

        StpPayRunStatus OriginalEventStpPayRunStatus { get; set; }

        int? ReversedEmployeePaymentEventId { get; set; }

        DateTime? PayPeriodStart { get; set; }

        DateTime? PayPeriodEnd { get; set; }

        VALNEVIK.Huxley.API.Enums.Payroll.PaymentMethodEmployee PaymentMethod { get; set; }

        /// <summary>The address the cheque is sent to.</summary>
        string Address { get; set; }

        int NumberOfPayPeriods { get; set; }

        bool? IsElectronicallyProcessed { get; set; }

        DocumentAction DeliveryIntention { get; set; }

        bool ChequeAlreadyPrinted { get; set; }
    }
}
