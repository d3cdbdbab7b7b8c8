using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An employer expense line of the standard pay.
    /// </summary>
    public class EmployeePayrollDetailsExpensesLine : EmployeePayrollDetailsLineBase, IEmployeePayrollDetailsExpenseLine
    {
        [NotMapped]
        public int ExpensePayrollCategoryId
        {
            get { return PayrollCategoryId; }
            set { PayrollCategoryId = value; }
        }
    }
}
