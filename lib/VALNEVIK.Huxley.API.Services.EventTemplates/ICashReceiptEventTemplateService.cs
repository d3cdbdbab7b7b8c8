using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.EventTemplates
{
    /// <summary>
    /// The CashReceiptEvent templates of a company file.
    /// </summary>
    public interface ICashReceiptEventTemplateService : IBusinessObjectService<ICashReceiptEventTemplate>
    {
    }
}
