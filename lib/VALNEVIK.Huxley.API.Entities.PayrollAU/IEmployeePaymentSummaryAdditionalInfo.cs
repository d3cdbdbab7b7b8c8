using System;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>What the employee's latest payment summary is: its id, whether it is the original and whether the employee was terminated.</summary>
    public interface IEmployeePaymentSummaryAdditionalInfo
    {
        Guid EmployeePaymentSummaryGuid { get; }

        bool IsOriginal { get; }

        bool IsTerminated { get; }

        int PayrollYear { get; }
    }
}
