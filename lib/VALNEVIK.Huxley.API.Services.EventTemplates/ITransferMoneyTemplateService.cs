using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.EventTemplates
{
    /// <summary>
    /// The TransferMoney templates of a company file.
    /// </summary>
    public interface ITransferMoneyTemplateService : IBusinessObjectService<ITransferMoneyEventTemplate>
    {
    }
}
