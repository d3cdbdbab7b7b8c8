using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An after-tax superannuation deduction line with an amount the user sets.
    /// </summary>
    public class EmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine : EmployeePayrollDetailsFinancialLine, IEmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine
    {
        [NotMapped]
        public int SuperannuationDeductionAfterTaxPayrollCategoryId
        {
            get { return PayrollCategoryId; }
            set { PayrollCategoryId = value; }
        }
    }
}
