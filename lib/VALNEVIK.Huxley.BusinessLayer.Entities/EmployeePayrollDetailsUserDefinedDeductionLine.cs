using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A deduction line of the standard pay with an amount the user sets.
    /// </summary>
    public class EmployeePayrollDetailsUserDefinedDeductionLine : EmployeePayrollDetailsFinancialLine, IEmployeePayrollDetailsUserDefinedDeductionLine
    {
        [NotMapped]
        public int DeductionPayrollCategoryId
        {
            get { return PayrollCategoryId; }
            set { PayrollCategoryId = value; }
        }
    }
}
