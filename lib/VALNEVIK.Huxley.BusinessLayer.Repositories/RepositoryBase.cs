using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// A repository over one table: TEntity is the mapped class, TINT the service-side interface that the
    /// services work with.
    /// </summary>
    public class RepositoryBase<TEntity, TINT> : IQueryableRepository<TINT>
        where TEntity : EntityBase, TINT, new()
        where TINT : class
    {
        protected static Table<TEntity> Table(IDataSession ds)
        {
            return ((HuxleyDataContext)ds).GetTable<TEntity>();
        }

        public virtual TINT GetNewItem()
        {
            return new TEntity();
        }

        /// <summary>A new, unsaved copy of the item (the entity's Duplicate).</summary>
        public virtual TINT GetDuplicateItem(TINT item)
        {
            return (TINT)(object)((TEntity)item).Duplicate();
        }

        public IEnumerable<TINT> GetItems(IDataSession ds, IExecutableQuery<TINT> query)
        {
            return query.Execute(ds, Table(ds).AsEnumerable().Cast<TINT>());
        }

        public int GetItemCount(IDataSession ds, IExecutableQuery<TINT> query)
        {
            return GetItems(ds, query).Count();
        }

        public bool HasAnyItems(IDataSession ds, IExecutableQuery<TINT> query)
        {
            return GetItems(ds, query).Any();
        }

        /// <summary>The items, read through the data session's unit of work.</summary>
        public IQueryable<TINT> GetAllItemsE(IDataSession ds)
        {
            return GetAllItemsE((IUnitOfWork)ds);
        }

        public virtual IQueryable<TINT> GetAllItemsE(IUnitOfWork uow)
        {
            return Table(uow);
        }

        public virtual IEnumerable<TINT> GetMultipleItemsById(IUnitOfWork uow, IEnumerable<int> ids)
        {
            var list = ids.ToList();
            return Table(uow).Where(e => list.Contains(e.RecordID));
        }

        public int ItemCount(IDataSession ds)
        {
            return Table(ds).Count();
        }

        public bool ItemExists(IUnitOfWork uow, int id)
        {
            return Table(uow).Any(e => e.RecordID == id);
        }

        public virtual TINT GetItemById(IUnitOfWork uow, int id)
        {
            return Table(uow).FirstOrDefault(e => e.RecordID == id);
        }

        public TINT GetItemById(IUnitOfWork uow, int id, bool attachToContext)
        {
            return GetItemById(uow, attachToContext, id);
        }

        /// <summary>The item in a data session (a unit of work).</summary>
        public TINT GetItemById(IDataSession ds, int id)
        {
            return GetItemById((IUnitOfWork)ds, id);
        }

        public virtual TINT GetItemById(IUnitOfWork uow, bool attachToContext, int id)
        {
            return attachToContext ? GetItemById(uow, id) : Table(uow).AsNoTracking().FirstOrDefault(e => e.RecordID == id);
        }

        public void Attach(IUnitOfWork uow, TINT item)
        {
            ((HuxleyDataContext)uow).Attach((TEntity)item);
        }

        public virtual void Insert(IUnitOfWork uow, TINT item)
        {
            Table(uow).InsertOnSubmit((TEntity)item);
        }

        /// <summary>
        /// Saves an aggregate's lines as they now are: a new line is added, the others are updated, also those the
        /// context already tracks unchanged (an aggregate attached before it was changed).
        /// </summary>
        protected static void SaveLines<TLine>(IUnitOfWork uow, IEnumerable<TLine> lines) where TLine : EntityBase
        {
            foreach (var line in lines)
            {
                ((HuxleyDataContext)uow).Entry(line).State = line.RecordID == 0 ? EntityState.Added : EntityState.Modified;
            }
        }

        /// <summary>
        /// Saves the parts read with an entity (its eager-loaded references, and theirs): the context tracks them
        /// unchanged when the changed entity was attached, so marking the entity alone changed would lose their changes.
        /// </summary>
        protected static void SaveDetails(EntityEntry entry)
        {
            foreach (var details in entry.References.Where(r => r.Metadata.IsEagerLoaded && r.TargetEntry != null))
            {
                if (details.TargetEntry.State == EntityState.Unchanged)
                {
                    details.TargetEntry.State = EntityState.Modified;
                }
                SaveDetails(details.TargetEntry);
            }
        }

        /// <summary>Marks the item changed; an item inserted in the same unit of work stays an insert.</summary>
        public virtual void Update(IUnitOfWork uow, TINT item)
        {
            var context = (HuxleyDataContext)uow;
            if (context.Entry((TEntity)item).State == EntityState.Added)
            {
                return;
            }
            context.Update((TEntity)item);
        }

        public void Delete(IUnitOfWork uow, TINT item)
        {
            Table(uow).DeleteOnSubmit((TEntity)item);
        }
    }
}
