using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The PromptUserToCreateSaleOrderFromTemplateAction actions.
    /// </summary>
    public class PromptUserToCreateSaleOrderFromTemplateActionRepository : RepositoryBase<PromptUserToCreateSaleOrderFromTemplateAction, ISAPIPromptUserToCreateSaleOrderFromTemplateAction>
    {
    }
}
