using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The PromptUserToCreateCashReceiptEventFromTemplateAction actions.
    /// </summary>
    public class PromptUserToCreateCashReceiptEventFromTemplateActionRepository : RepositoryBase<PromptUserToCreateCashReceiptEventFromTemplateAction, ISAPIPromptUserToCreateCashReceiptEventFromTemplateAction>
    {
    }
}
