using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An employer superannuation line with an amount the user sets.
    /// </summary>
    public class EmployeePayrollDetailsUserDefinedSuperannuationExpenseLine : EmployeePayrollDetailsFinancialLine, IEmployeePayrollDetailsUserDefinedSuperannuationExpenseLine
    {
        [NotMapped]
        public int SuperannuationExpensePayrollCategoryId
        {
            get { return PayrollCategoryId; }
            set { PayrollCategoryId = value; }
        }
    }
}
