using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>The service side of a payment of payroll liabilities.</summary>
    public interface ISAPIPayLiabilityEvent : IPayLiabilityEvent, ISAPIBaseTransferEvent, ICloneable<ISAPIPayLiabilityEvent>
    {
        new bool? IsElectronicallyProcessed { get; set; }
    }
}
