using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// Pays employees.
    /// </summary>
    public interface IEmployeePaymentEventService : IService
    {
    }
}
