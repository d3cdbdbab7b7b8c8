namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>An employee's total of one kind of payment summary amount in a session.</summary>
    public interface IReportableEmployerPaymentSummary
    {
        int EmployeePaymentSummaryId { get; }

        int EmployeePayrollDetailsId { get; }

        decimal Amount { get; }
    }
}
