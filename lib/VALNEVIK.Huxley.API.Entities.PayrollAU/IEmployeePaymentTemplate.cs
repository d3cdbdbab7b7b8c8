using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Enums.Payroll;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// An employee's pay as prepared for a pay run, before it is recorded as a payment event.
    /// </summary>
    public interface IEmployeePaymentTemplate : IAggregateRoot
    {
        int Id { get; }

        int EmployeeId { get; set; }

        int PayRunId { get; set; }

        bool IsActive { get; set; }

        string Memo { get; set; }

        PaymentMethodEmployee PaymentMethod { get; set; }

        IList<IEmployeePaymentTemplateLineBase> Lines { get; }

        IDictionary<int, IEmployeePaymentTemplateAllocation> EmployeePaymentTemplateAllocations { get; }

        IList<IPayRunTimeAllocationData> TimeAllocationData { get; }
    }
}
