using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The service side of a tag.
    /// </summary>
    public interface ISAPITag : ITag, ICloneable<ISAPITag>
    {
    }
}
