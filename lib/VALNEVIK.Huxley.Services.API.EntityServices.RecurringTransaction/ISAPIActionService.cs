using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;

namespace VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction
{
    /// <summary>
    /// The service side of the action service.
    /// </summary>
    public interface ISAPIActionService : IActionService, ISAPIActionServiceBase<IAction>
    {
    }
}
