using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// An employee payment summary of the company file.
    /// </summary>
    public interface IEmployeePaymentSummary : IAggregateRoot
    {
        int Id { get; }

        int EmployeePayrollDetailsId { get; set; }

        int PaymentSummarySessionId { get; set; }
    }
}
