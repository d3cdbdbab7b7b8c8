using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The PromptUserToCreateGeneralAccountingEventFromTemplateAction actions.
    /// </summary>
    public class PromptUserToCreateGeneralAccountingEventFromTemplateActionRepository : RepositoryBase<PromptUserToCreateGeneralAccountingEventFromTemplateAction, ISAPIPromptUserToCreateGeneralAccountingEventFromTemplateAction>
    {
    }
}
