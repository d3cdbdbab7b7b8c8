using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;

namespace VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction
{
    /// <summary>
    /// The service side of the prompt-to-create-GeneralAccountingEvent action service.
    /// </summary>
    public interface ISAPIPromptUserToCreateGeneralAccountingEventFromTemplateActionService : IPromptUserToCreateGeneralAccountingEventFromTemplateActionService, ISAPIActionServiceBase<IPromptUserToCreateGeneralAccountingEventFromTemplateAction>
    {
    }
}
