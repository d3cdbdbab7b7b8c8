using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The service side of CreateCashPaymentEventFromTemplateAction.
    /// </summary>
    public interface ISAPICreateCashPaymentEventFromTemplateAction : ICreateCashPaymentEventFromTemplateAction, ICloneable<ISAPICreateCashPaymentEventFromTemplateAction>
    {
    }
}
