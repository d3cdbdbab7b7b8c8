using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// Repository base of the business events: an event read from the file remembers its loaded date
    /// (the previous-financial-year check compares against it).
    /// </summary>
    public class BusinessEventRepositoryBase<TEntity, TINT> : RepositoryBase<TEntity, TINT>
        where TEntity : BusinessEvent, TINT, new()
        where TINT : class
    {
        public override TINT GetItemById(IUnitOfWork uow, int id)
        {
            var item = base.GetItemById(uow, id);
            (item as BusinessEvent)?.MarkLoaded();
            return item;
        }
    }
}
