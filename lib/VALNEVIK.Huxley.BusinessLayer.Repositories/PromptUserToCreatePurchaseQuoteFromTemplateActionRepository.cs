using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The PromptUserToCreatePurchaseQuoteFromTemplateAction actions.
    /// </summary>
    public class PromptUserToCreatePurchaseQuoteFromTemplateActionRepository : RepositoryBase<PromptUserToCreatePurchaseQuoteFromTemplateAction, ISAPIPromptUserToCreatePurchaseQuoteFromTemplateAction>
    {
    }
}
