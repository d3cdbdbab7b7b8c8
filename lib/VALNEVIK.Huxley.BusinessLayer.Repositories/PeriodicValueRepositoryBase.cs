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

        /// <summary>
        /// The record of the key: one this unit of work already holds (new ones included), else the stored one.
        /// A key with none gets a new record (saved by Update), read-only unit of work or not: a period with no
        /// activity yet starts at zero.
        /// </summary>
        public TSapi GetItemByKey(IUnitOfWork uow, TKey key)
        {
            var context = (HuxleyDataContext)uow;
            var filter = KeyFilter(key);
            return context.Set<TEntity>().Local.AsQueryable().FirstOrDefault(filter)
                ?? Table(uow).FirstOrDefault(filter)
                ?? NewItemForKey(key);
        }

        /// <summary>
        /// A new record carrying the key's values (properties of the same name; an enum month becomes its number).
        /// </summary>
        protected virtual TEntity NewItemForKey(TKey key)
        {
            var item = new TEntity();
            foreach (var keyProperty in typeof(TKey).GetProperties())
            {
                var property = typeof(TEntity).GetProperty(keyProperty.Name);
                if (property == null || !property.CanWrite)
                {
                    continue;
                }
                var value = keyProperty.GetValue(key);
                var targetType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                property.SetValue(item, value == null || targetType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, targetType));
            }
            return item;
        }

        public TSapi GetNewItem(TKey key)
        {
            return NewItemForKey(key);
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
                // A register attached unchanged (the service attaches a copy it changed before) is saved whole.
                var context = (HuxleyDataContext)ds;
                var state = context.Entry(entity).State;
                if (state == Microsoft.EntityFrameworkCore.EntityState.Detached || state == Microsoft.EntityFrameworkCore.EntityState.Unchanged)
                {
                    context.Update(entity);
                }
            }
        }
    }
}
