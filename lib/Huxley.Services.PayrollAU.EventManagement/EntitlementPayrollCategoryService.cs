using VALNEVIK.Huxley.BusinessLayer.API.Repositories;

namespace Huxley.Services.PayrollAU.EventManagement
{
    /// <summary>
    /// The other half of EntitlementPayrollCategoryService: its repository.
    /// </summary>
    public partial class EntitlementPayrollCategoryService
    {
        private IEntitlementPayrollCategoryRepository EntitlementPayrollCategoryRepository => (IEntitlementPayrollCategoryRepository)Repository;
    }
}
