/*
 * Wraps a DbSet behind the LINQ to SQL style Table calls the services use. Queries use the set's
 * own expression and provider, so they run as EF Core queries. Inserts, deletes and attaches only
 * set entity states in the context's change tracker, and HuxleyDataContext.SubmitChanges writes
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;

namespace VALNEVIK.Huxley.DataAccessLayer
{
    /// <summary>
    /// One table of the company file, queried with LINQ; inserts and deletes are written at SubmitChanges.
    /// </summary>
    public class Table<T> : IQueryable<T> where T : class
    {
        private readonly DbSet<T> _set;

        public Table(DbSet<T> set)
        {
            _set = set;
        }

        public Type ElementType => typeof(T);

        public Expression Expression => ((IQueryable<T>)_set).Expression;

        public IQueryProvider Provider => ((IQueryable<T>)_set).Provider;

        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)_set).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void InsertOnSubmit(T entity) => _set.Add(entity);

        public void InsertAllOnSubmit(IEnumerable<T> entities) => _set.AddRange(entities);

        public void DeleteOnSubmit(T entity) => _set.Remove(entity);

        public void DeleteAllOnSubmit(IEnumerable<T> entities) => _set.RemoveRange(entities);

        public void Attach(T entity) => _set.Attach(entity);

        public void Attach(T entity, bool asModified)
        {
            // Update marks the entity Modified, so all its columns are written at submit; Attach
            // tracks it unchanged, so nothing is written unless a property then changes.
            if (asModified) _set.Update(entity); else _set.Attach(entity);
        }
    }
}
