using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;

namespace VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction
{
    /// <summary>
    /// The service side of the prompt-to-create-PurchaseEvent action service.
    /// </summary>
    public interface ISAPIPromptUserToCreatePurchaseEventFromTemplateActionService : IPromptUserToCreatePurchaseEventFromTemplateActionService, ISAPIActionServiceBase<IPromptUserToCreatePurchaseEventFromTemplateAction>
    {
    }
}
