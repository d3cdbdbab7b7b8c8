using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The CreateTransferMoneyEventFromTemplateAction actions.
    /// </summary>
    public class CreateTransferMoneyEventFromTemplateActionRepository : RepositoryBase<CreateTransferMoneyEventFromTemplateAction, ISAPICreateTransferMoneyFromTemplateAction>
    {
    }
}
