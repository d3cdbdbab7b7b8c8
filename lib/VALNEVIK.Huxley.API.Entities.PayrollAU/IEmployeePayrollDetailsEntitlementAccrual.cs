using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// What an employee has accrued of an entitlement in a payroll year, carried over or entered.
    /// </summary>
    public interface IEmployeePayrollDetailsEntitlementAccrual : IBusinessObject
    {
        int EntitlementPayrollCategoryId { get; set; }

        int PayrollYear { get; set; }

        /// <summary>The hours carried over into the year.</summary>
        decimal CarryOver { get; set; }
    }
}
