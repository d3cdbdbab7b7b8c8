using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An entitlement line of the standard pay, calculated by its category.
    /// </summary>
    public class EmployeePayrollDetailsEntitlementLine : EmployeePayrollDetailsLineBase, IEmployeePayrollDetailsEntitlementLine
    {
        [NotMapped]
        public int EntitlementPayrollCategoryId
        {
            get { return PayrollCategoryId; }
            set { PayrollCategoryId = value; }
        }
    }
}
