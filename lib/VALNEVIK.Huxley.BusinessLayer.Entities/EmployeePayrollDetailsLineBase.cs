using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A line of an employee's standard pay.
    /// </summary>
    public class EmployeePayrollDetailsLineBase : EntityBase, IEmployeePayrollDetailsLineBase
    {
        public int EmployeePayrollDetailsId { get; set; }

        /// <summary>
        /// The payroll category of the line, whatever its kind.
        /// </summary>
        public int PayrollCategoryId { get; set; }
    }
}
