using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The PromptUserToCreateSaleEventFromTemplateAction actions.
    /// </summary>
    public class PromptUserToCreateSaleEventFromTemplateActionRepository : RepositoryBase<PromptUserToCreateSaleEventFromTemplateAction, ISAPIPromptUserToCreateSaleEventFromTemplateAction>
    {
    }
}
