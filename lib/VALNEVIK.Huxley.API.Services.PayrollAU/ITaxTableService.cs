using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// TaxTable
    /// </summary>
    public interface ITaxTableService : IBusinessObjectService<ITaxTable>
    {
        ITaxTable GetTaxTableByDescription(string description);
    }
}
