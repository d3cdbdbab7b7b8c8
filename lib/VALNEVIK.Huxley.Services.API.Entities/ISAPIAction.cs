using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The service side of an action.
    /// </summary>
    public interface ISAPIAction : IAction, ICloneable<ISAPIAction>
    {
    }
}
