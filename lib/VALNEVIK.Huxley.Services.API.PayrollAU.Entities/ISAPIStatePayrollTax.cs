using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>
    /// The service side of a state payroll tax.
    /// </summary>
    public interface ISAPIStatePayrollTax : IStatePayrollTax, ICloneable<ISAPIStatePayrollTax>
    {
    }
}
