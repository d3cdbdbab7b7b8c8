using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// EntitlementPayrollCategory
    /// </summary>
    public interface IEntitlementPayrollCategoryRepository : IRepository<ISAPIEntitlementPayrollCategory>
    {
    }
}
