using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// WagesPayrollCategory
    /// </summary>
    public interface IWagesPayrollCategoryRepository : IRepository<ISAPIWagesPayrollCategory>
    {
    }
}
