/*
 * The tax line of the standard pay, whose typed category id aliases the inherited
 * PayrollCategoryId.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The tax line of the standard pay.
    /// </summary>
    public class EmployeePayrollDetailsTaxLine : EmployeePayrollDetailsLineBase, IEmployeePayrollDetailsTaxLine
    {
        /// <summary>
        /// Not a column of its own; PayrollCategoryId holds the value.
        /// </summary>
        [NotMapped]
        public int TaxPayrollCategoryId
        {
            get { return PayrollCategoryId; }
            set { PayrollCategoryId = value; }
        }
    }
}
