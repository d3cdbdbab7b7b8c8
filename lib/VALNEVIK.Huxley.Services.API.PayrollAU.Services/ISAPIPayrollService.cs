using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of payroll processing.
    /// </summary>
    public interface ISAPIPayrollService : IService
    {
    }
}
