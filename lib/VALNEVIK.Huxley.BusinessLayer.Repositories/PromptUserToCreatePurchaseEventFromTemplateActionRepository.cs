using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The PromptUserToCreatePurchaseEventFromTemplateAction actions.
    /// </summary>
    public class PromptUserToCreatePurchaseEventFromTemplateActionRepository : RepositoryBase<PromptUserToCreatePurchaseEventFromTemplateAction, ISAPIPromptUserToCreatePurchaseEventFromTemplateAction>
    {
    }
}
