using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>
    /// The service side of a tax payroll category.
    /// </summary>
    public interface ISAPITaxPayrollCategory : ITaxPayrollCategory, ICloneable<ISAPITaxPayrollCategory>
    {
    }
}
