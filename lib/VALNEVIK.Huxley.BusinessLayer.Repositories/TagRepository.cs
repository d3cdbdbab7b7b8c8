/*
 * Makes new tags and finds a tag by name, comparing names without regard to case.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The tags of a company file.
    /// </summary>
    public class TagRepository : RepositoryBase<Tag, ISAPITag>, ITagRepository
    {
        public ITag GetNewItem(string name)
        {
            return new Tag { Name = name };
        }

        public ITag GetTagByName(IUnitOfWork uow, string name)
        {
            // The name must not be null, since ToLower is called on it directly; the lookup
            // returns null when no tag matches.
            var lower = name.ToLower();
            return Table(uow).FirstOrDefault(t => t.Name.ToLower() == lower);
        }
    }
}
