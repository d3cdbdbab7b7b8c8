using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// StatePayrollTax
    /// </summary>
    public interface IStatePayrollTaxRepository : IRepository<ISAPIStatePayrollTax>
    {
    }
}
