using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The PromptUserToCreateSaleQuoteFromTemplateAction actions.
    /// </summary>
    public class PromptUserToCreateSaleQuoteFromTemplateActionRepository : RepositoryBase<PromptUserToCreateSaleQuoteFromTemplateAction, ISAPIPromptUserToCreateSaleQuoteFromTemplateAction>
    {
    }
}
