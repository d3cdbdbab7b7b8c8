using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An entitlement line of the standard pay with hours the user sets.
    /// </summary>
    public class EmployeePayrollDetailsUserDefinedEntitlementLine : EmployeePayrollDetailsFinancialLine, IEmployeePayrollDetailsUserDefinedEntitlementLine
    {
        [NotMapped]
        public int EntitlementPayrollCategoryId
        {
            get { return PayrollCategoryId; }
            set { PayrollCategoryId = value; }
        }

        public decimal Hours { get; set; }
    }
}
