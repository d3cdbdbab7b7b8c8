using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>The payments of payroll liabilities.</summary>
    public interface IPayLiabilityEventService : IService
    {
    }
}
