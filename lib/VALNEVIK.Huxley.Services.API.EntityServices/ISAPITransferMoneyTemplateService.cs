using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the TransferMoney template service.
    /// </summary>
    public interface ISAPITransferMoneyTemplateService : ITransferMoneyTemplateService, ISAPIBusinessObjectService<ITransferMoneyEventTemplate>
    {
        /// <summary>Stores the transfer as the new content of the template it came from.</summary>
        void Save2Template(VALNEVIK.Huxley.API.Core.IDataSession ds, VALNEVIK.Huxley.Services.API.Events.ISAPITransferMoneyEvent transferMoneyEvent);
    }
}
