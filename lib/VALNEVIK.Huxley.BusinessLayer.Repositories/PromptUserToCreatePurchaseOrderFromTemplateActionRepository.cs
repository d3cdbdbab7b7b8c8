using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The PromptUserToCreatePurchaseOrderFromTemplateAction actions.
    /// </summary>
    public class PromptUserToCreatePurchaseOrderFromTemplateActionRepository : RepositoryBase<PromptUserToCreatePurchaseOrderFromTemplateAction, ISAPIPromptUserToCreatePurchaseOrderFromTemplateAction>
    {
    }
}
