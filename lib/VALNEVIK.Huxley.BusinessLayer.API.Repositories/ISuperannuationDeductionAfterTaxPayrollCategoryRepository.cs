using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// SuperannuationDeductionAfterTaxPayrollCategory
    /// </summary>
    public interface ISuperannuationDeductionAfterTaxPayrollCategoryRepository : ISuperannuationPayrollCategoryRepository<ISAPISuperannuationDeductionAfterTaxPayrollCategory>
    {
    }
}
