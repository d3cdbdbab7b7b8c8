/*
 * A salary wages line of the standard pay that adds a typed category id over the inherited
 * PayrollCategoryId, plus an unmapped wages category.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A salary wages line of the standard pay.
    /// </summary>
    public class EmployeePayrollDetailsLine : EmployeePayrollDetailsFinancialLine, IEmployeePayrollDetailsLine
    {
        /// <summary>
        /// Only PayrollCategoryId is stored; this unmapped alias reads and writes that same value.
        /// </summary>
        [NotMapped]
        public int SalaryWagesPayrollCategoryId
        {
            get { return PayrollCategoryId; }
            set { PayrollCategoryId = value; }
        }

        [NotMapped]
        public WagesPayrollCategory UpdatedWagesPayrollCategory { get; set; }
    }
}
