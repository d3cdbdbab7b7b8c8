using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;

namespace VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction
{
    /// <summary>
    /// The service side of the prompt-to-create-CashReceiptEvent action service.
    /// </summary>
    public interface ISAPIPromptUserToCreateCashReceiptEventFromTemplateActionService : IPromptUserToCreateCashReceiptEventFromTemplateActionService, ISAPIActionServiceBase<IPromptUserToCreateCashReceiptEventFromTemplateAction>
    {
    }
}
