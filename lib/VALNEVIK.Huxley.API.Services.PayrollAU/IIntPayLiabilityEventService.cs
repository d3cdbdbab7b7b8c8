using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>The published side of the payments of payroll liabilities.</summary>
    public interface IIntPayLiabilityEventService : IPayLiabilityEventService, IIntBusinessObjectService<IPayLiabilityEvent>
    {
    }
}
