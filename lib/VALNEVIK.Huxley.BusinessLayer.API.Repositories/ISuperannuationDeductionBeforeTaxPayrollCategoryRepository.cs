using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// SuperannuationDeductionBeforeTaxPayrollCategory
    /// </summary>
    public interface ISuperannuationDeductionBeforeTaxPayrollCategoryRepository : ISuperannuationPayrollCategoryRepository<ISAPISuperannuationDeductionBeforeTaxPayrollCategory>
    {
    }
}
