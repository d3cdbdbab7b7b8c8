/*
 * Makes Entity Framework Core's eager-loading calls, Include and ThenInclude, available in the
 * Services namespace by forwarding each call unchanged to the class of the same name in the
 * DataAccessLayer namespace. Callers here can build the same IIncludableQueryable chains, and each
 * overload returns exactly what the forwarded call returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Query;


using VALNEVIK.Huxley.DataAccessLayer;



namespace VALNEVIK.Huxley.Services
{
    /// <summary>
    /// Extensions for EntityFramework Query.
    /// </summary>
    public static class EntityFrameworkQueryableExtensions
    {
        public static IQueryable<TEntity> Include<TEntity>(this IQueryable<TEntity> source, [NotParameterized] string navigationPropertyPath)
            where TEntity : class
        {
            // The target class is named in full because an unqualified Include here would bind to
            // this same method and recurse forever.
            return VALNEVIK.Huxley.DataAccessLayer.EntityFrameworkQueryableExtensions.Include(source, navigationPropertyPath);
        }

        public static IIncludableQueryable<TEntity, TProperty> Include<TEntity, TProperty>(this IQueryable<TEntity> source, Expression<Func<TEntity, TProperty>> navigationPropertyPath)
            where TEntity : class
        {
            return VALNEVIK.Huxley.DataAccessLayer.EntityFrameworkQueryableExtensions.Include(source, navigationPropertyPath);
        }

        /// <summary>
        /// This overload is chosen when the previous include was a collection, so the lambda
        /// receives one element of type TPreviousProperty rather than the whole sequence.
        /// </summary>
        public static IIncludableQueryable<TEntity, TProperty> ThenInclude<TEntity, TPreviousProperty, TProperty>(
            this IIncludableQueryable<TEntity, IEnumerable<TPreviousProperty>> source,
            Expression<Func<TPreviousProperty, TProperty>> navigationPropertyPath)
            where TEntity : class
        {
            return VALNEVIK.Huxley.DataAccessLayer.EntityFrameworkQueryableExtensions.ThenInclude(source, navigationPropertyPath);
        }

        /// <summary>
        /// This overload is chosen when the previous include was a single reference, so the lambda
        /// receives that navigation value directly.
        /// </summary>
        public static IIncludableQueryable<TEntity, TProperty> ThenInclude<TEntity, TPreviousProperty, TProperty>(
            this IIncludableQueryable<TEntity, TPreviousProperty> source,
            Expression<Func<TPreviousProperty, TProperty>> navigationPropertyPath)
            where TEntity : class
        {
            return VALNEVIK.Huxley.DataAccessLayer.EntityFrameworkQueryableExtensions.ThenInclude(source, navigationPropertyPath);
        }
    }
}
