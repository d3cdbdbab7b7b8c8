using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore.Query;
using EF = Microsoft.EntityFrameworkCore.EntityFrameworkQueryableExtensions;

namespace VALNEVIK.Huxley.DataAccessLayer
{
    /// <summary>
    /// The data layer's Include and ThenInclude: EF Core's eager loading of navigations. Plain static methods, not
    /// extensions, so that they never compete with EF Core's own in a file that imports both namespaces.
    /// </summary>
    public static class EntityFrameworkQueryableExtensions
    {
        public static IQueryable<TEntity> Include<TEntity>(IQueryable<TEntity> source, string navigationPropertyPath)
            where TEntity : class
        {
            return EF.Include(source, navigationPropertyPath);
        }

        public static IIncludableQueryable<TEntity, TProperty> Include<TEntity, TProperty>(IQueryable<TEntity> source,
            Expression<Func<TEntity, TProperty>> navigationPropertyPath)
            where TEntity : class
        {
            return EF.Include(source, navigationPropertyPath);
        }

        public static IIncludableQueryable<TEntity, TProperty> ThenInclude<TEntity, TPreviousProperty, TProperty>(
            IIncludableQueryable<TEntity, IEnumerable<TPreviousProperty>> source,
            Expression<Func<TPreviousProperty, TProperty>> navigationPropertyPath)
            where TEntity : class
        {
            return EF.ThenInclude(source, navigationPropertyPath);
        }

        public static IIncludableQueryable<TEntity, TProperty> ThenInclude<TEntity, TPreviousProperty, TProperty>(
            IIncludableQueryable<TEntity, TPreviousProperty> source,
            Expression<Func<TPreviousProperty, TProperty>> navigationPropertyPath)
            where TEntity : class
        {
            return EF.ThenInclude(source, navigationPropertyPath);
        }
    }
}
