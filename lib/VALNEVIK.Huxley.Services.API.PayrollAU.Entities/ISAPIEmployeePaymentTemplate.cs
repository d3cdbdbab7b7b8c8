using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>
    /// The service side of an employee payment template.
    /// </summary>
    public interface ISAPIEmployeePaymentTemplate : IEmployeePaymentTemplate, ICloneable<ISAPIEmployeePaymentTemplate>
    {
    }
}
