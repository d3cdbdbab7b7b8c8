using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An employer superannuation line of the standard pay, calculated by its category.
    /// </summary>
    public class EmployeePayrollDetailsSuperannuationExpenseLine : EmployeePayrollDetailsLineBase, IEmployeePayrollDetailsSuperannuationExpenseLine
    {
        [NotMapped]
        public int SuperannuationExpensePayrollCategoryId
        {
            get { return PayrollCategoryId; }
            set { PayrollCategoryId = value; }
        }
    }
}
