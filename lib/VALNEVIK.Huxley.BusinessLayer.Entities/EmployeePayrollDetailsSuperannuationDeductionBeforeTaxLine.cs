/*
 * A before-tax superannuation deduction line that holds only the inherited line fields under a
 * typed category name.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A before-tax superannuation deduction line, calculated by its category.
    /// </summary>
    public class EmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine : EmployeePayrollDetailsLineBase, IEmployeePayrollDetailsSuperannuationDeductionBeforeTaxLine
    {
        /// <summary>
        /// An unmapped alias of the base PayrollCategoryId: setting it to 9 makes PayrollCategoryId
        /// 9, and the reverse.
        /// </summary>
        [NotMapped]
        public int SuperannuationDeductionBeforeTaxPayrollCategoryId
        {
            get { return PayrollCategoryId; }
            set { PayrollCategoryId = value; }
        }
    }
}
