using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// DeductionPayrollCategory
    /// </summary>
    public interface IDeductionPayrollCategoryRepository : IRepository<ISAPIDeductionPayrollCategory>
    {
    }
}
