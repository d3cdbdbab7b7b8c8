using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API
{
    /// <summary>
    /// The service side of a create-from-template action.
    /// </summary>
    public interface ISAPICreateFromTemplateAction : ICreateFromTemplateAction, ICloneable<ISAPICreateFromTemplateAction>
    {
    }
}
