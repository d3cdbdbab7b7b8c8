using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The PromptUserToCreateMoneyTransferEventFromTemplateAction actions.
    /// </summary>
    public class PromptUserToCreateMoneyTransferEventFromTemplateActionRepository : RepositoryBase<PromptUserToCreateMoneyTransferEventFromTemplateAction, ISAPIPromptUserToCreateTransferMoneyFromTemplateAction>
    {
    }
}
