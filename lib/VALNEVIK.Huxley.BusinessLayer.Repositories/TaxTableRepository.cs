using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// TaxTable
    /// </summary>
    public class TaxTableRepository : RepositoryBase<TaxTable, ISAPITaxTable>, ITaxTableRepository
    {
    }
}
