using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An employee payment summary of the company file.
    /// </summary>
    public class EmployeePaymentSummary : EntityBase, ISAPIEmployeePaymentSummary
    {
        public ISAPIEmployeePaymentSummary Clone()
        {
            return CloneAs<ISAPIEmployeePaymentSummary>();
        }

        public int EmployeePayrollDetailsId { get; set; }

        public int PaymentSummarySessionId { get; set; }
    }
}
