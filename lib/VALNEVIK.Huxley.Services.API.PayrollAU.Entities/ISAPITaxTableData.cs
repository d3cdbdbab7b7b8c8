using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>
    /// The service side of a tax table data.
    /// </summary>
    public interface ISAPITaxTableData : ITaxTableData, ICloneable<ISAPITaxTableData>
    {
    }
}
