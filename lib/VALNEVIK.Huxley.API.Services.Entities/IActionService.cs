using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    /// <summary>
    /// The actions that schedules run.
    /// </summary>
    public interface IActionService : IBusinessObjectService<IAction>
    {
    }
}
