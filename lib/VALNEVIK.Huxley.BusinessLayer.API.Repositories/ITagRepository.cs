using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The tags of a company file.
    /// </summary>
    public interface ITagRepository : IRepository<ISAPITag>
    {
        ITag GetNewItem(string name);

        ITag GetTagByName(IUnitOfWork uow, string name);
    }
}
