using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A before-tax superannuation deduction line with an amount the user sets.
    /// </summary>
    public class EmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine : EmployeePayrollDetailsFinancialLine, IEmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine
    {
        [NotMapped]
        public int SuperannuationDeductionBeforeTaxPayrollCategoryId
        {
            get { return PayrollCategoryId; }
            set { PayrollCategoryId = value; }
        }
    }
}
