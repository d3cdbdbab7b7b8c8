using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// TaxTable
    /// </summary>
    public interface ITaxTableRepository : IRepository<ISAPITaxTable>
    {
    }
}
