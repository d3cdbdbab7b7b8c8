/*
 * Adds three members to the entitlement payroll category contract: a check and a removal, both
 * keyed by an hourly wages category id, and an account reference check. Each runs in the caller's
 * data session.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of the EntitlementPayrollCategory service.
    /// </summary>
    public interface ISAPIEntitlementPayrollCategoryService : IIntEntitlementPayrollCategoryService, ISAPIBusinessObjectService<IEntitlementPayrollCategory>
    {
        bool HasReferenceToHourlyWagesPayrollCategory(IDataSession session, int hourlyWagesPayrollCategoryId);

        /// <summary>
        /// Takes the same hourly wages category id as the check above.
        /// </summary>
        void RemoveEntitlementWagesExemption(IDataSession ds, int hourlyWagesPayrollCategoryId);

        bool IsAccountReferenced(IDataSession ds, int accountId);
    }
}
