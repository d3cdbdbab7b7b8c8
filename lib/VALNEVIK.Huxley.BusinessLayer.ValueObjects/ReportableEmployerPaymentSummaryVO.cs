/*
 * Pairs a decimal amount with the ids of an employee's payment summary and payroll details, with
 * no logic.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.ValueObjects
{
    public class ReportableEmployerPaymentSummaryVO : IReportableEmployerPaymentSummary
    {
        public int EmployeePaymentSummaryId { get; set; }

        public int EmployeePayrollDetailsId { get; set; }

        public decimal Amount { get; set; }
    }
}
