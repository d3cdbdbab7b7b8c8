using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// What an employee has accrued of an entitlement in a payroll year.
    /// </summary>
    public class EmployeePayrollDetailsEntitlementAccrual : EntityBase, IEmployeePayrollDetailsEntitlementAccrual
    {
        public int EmployeePayrollDetailsId { get; set; }

        public int EntitlementPayrollCategoryId { get; set; }

        public int PayrollYear { get; set; }

        public decimal CarryOver { get; set; }
    }
}
