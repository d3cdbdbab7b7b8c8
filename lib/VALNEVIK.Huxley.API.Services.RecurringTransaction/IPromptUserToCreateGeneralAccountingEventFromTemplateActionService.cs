using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.RecurringTransaction
{
    /// <summary>
    /// The actions that prompt the user to create a GeneralAccountingEvent transaction from a template.
    /// </summary>
    public interface IPromptUserToCreateGeneralAccountingEventFromTemplateActionService : IBusinessObjectService<IPromptUserToCreateGeneralAccountingEventFromTemplateAction>
    {
    }
}
