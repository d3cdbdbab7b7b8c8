using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The PromptUserToCreateCashPaymentEventFromTemplateAction actions.
    /// </summary>
    public class PromptUserToCreateCashPaymentEventFromTemplateActionRepository : RepositoryBase<PromptUserToCreateCashPaymentEventFromTemplateAction, ISAPIPromptUserToCreateCashPaymentEventFromTemplateAction>
    {
    }
}
