using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A standard pay line with an amount, which may be allocated to a job.
    /// </summary>
    public class EmployeePayrollDetailsFinancialLine : EmployeePayrollDetailsLineBase, IEmployeePayrollDetailsFinancialLine
    {
        public decimal Amount { get; set; }

        public int? JobId { get; set; }

        public Job Job { get; set; }
    }
}
