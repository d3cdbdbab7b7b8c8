using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// TaxPayrollCategory
    /// </summary>
    public interface ITaxPayrollCategoryRepository : IRepository<ISAPITaxPayrollCategory>
    {
    }
}
