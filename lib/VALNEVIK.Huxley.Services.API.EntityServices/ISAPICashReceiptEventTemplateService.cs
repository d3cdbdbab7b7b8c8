using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the CashReceiptEvent template service.
    /// </summary>
    public interface ISAPICashReceiptEventTemplateService : ICashReceiptEventTemplateService, ISAPIBusinessObjectService<ICashReceiptEventTemplate>
    {
    }
}
