using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The service side of the tag service.
    /// </summary>
    public interface ISAPITagService : IIntTagService, ISAPIBusinessObjectService<ITag>
    {
        ITag GetTagByName(IDataSession ds, string name);
    }
}
