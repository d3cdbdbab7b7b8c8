using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    /// <summary>
    /// The tags of a company file.
    /// </summary>
    public interface ITagService : IBusinessObjectService<ITag>
    {
        ITag GetNewTag(string name);

        ITag GetTagByName(string name);
    }
}
