using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.EventTemplates
{
    /// <summary>
    /// The CashPaymentEvent templates of a company file.
    /// </summary>
    public interface ICashPaymentEventTemplateService : IBusinessObjectService<ICashPaymentEventTemplate>
    {
    }
}
