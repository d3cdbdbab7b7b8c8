using System;
using System.Linq;
using System.Linq.Expressions;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// A repository of values kept per period: finds a record by its key, and inserts or updates on save.
    /// </summary>
    public abstract class PeriodicValueRepositoryBase<TEntity, TSapi, TKey> : RepositoryBase<TEntity, TSapi>, IPeriodicValueRepository<TSapi, TKey>
        where TEntity : EntityBase, TSapi, new()
        where TSapi : class
    {
        /// <summary>
        /// The records that the key names.
        /// </summary>
        protected abstract Expression<Func<TEntity, bool>> KeyFilter(TKey key);

        public TSapi GetItemByKey(IUnitOfWork uow, TKey key)
        {
            return Table(uow).FirstOrDefault(KeyFilter(key));
        }

        public void Update(IDataSession ds, TSapi item)
        {
            var entity = (TEntity)item;
            if (entity.IsNew)
            {
                Table(ds).InsertOnSubmit(entity);
            }
            else
            {
                var context = (HuxleyDataContext)ds;
                if (context.Entry(entity).State == Microsoft.EntityFrameworkCore.EntityState.Detached)
                {
                    context.Update(entity);
                }
            }
        }
    }
}
