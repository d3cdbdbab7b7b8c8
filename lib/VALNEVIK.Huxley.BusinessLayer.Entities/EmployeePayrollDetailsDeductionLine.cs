using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A deduction line of the standard pay, calculated by its category.
    /// </summary>
    public class EmployeePayrollDetailsDeductionLine : EmployeePayrollDetailsLineBase, IEmployeePayrollDetailsDeductionLine
    {
        [NotMapped]
        public int DeductionPayrollCategoryId
        {
            get { return PayrollCategoryId; }
            set { PayrollCategoryId = value; }
        }
    }
}
