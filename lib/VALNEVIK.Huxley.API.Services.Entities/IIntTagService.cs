using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    /// <summary>
    /// The published side of the tag service.
    /// </summary>
    public interface IIntTagService : ITagService, IIntBusinessObjectService<ITag>
    {
    }
}
