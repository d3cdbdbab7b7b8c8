using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;

namespace VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction
{
    /// <summary>
    /// The service side of the create-from-template action service.
    /// </summary>
    public interface ISAPICreateFromTemplateActionService : ICreateFromTemplateActionService, ISAPIActionServiceBase<ICreateFromTemplateAction>
    {
    }
}
