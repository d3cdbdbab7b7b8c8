using System;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;

namespace VALNEVIK.Huxley.DataAccessLayer.Data.BulkOperations
{
    /// <summary>
    /// Set-based updates on a data context: the rows that pass the filter and the item set get the column
    /// assignments; they are saved with the context's next submit.
    /// </summary>
    public static class BulkOperationExtensions
    {
        public static int UpdateSet<TEntity, TSource, TKey>(this IDataContext context, Expression<Func<TEntity, bool>> filter,
            ItemSetSpecifier<TSource, TKey> itemSet, params IColumnAssignment<TEntity>[] assignments)
            where TEntity : class, TSource
        {
            IQueryable<TEntity> rows = ((DbContext)context).Set<TEntity>();
            if (filter != null)
            {
                rows = rows.Where(filter);
            }

            var values = itemSet.Values.ToList();
            var key = itemSet.PropertySelector.Compile();
            var selected = rows.AsEnumerable().Where(r => values.Contains(key(r)) == itemSet.IncludeItems).ToList();
            foreach (var row in selected)
            {
                foreach (var assignment in assignments)
                {
                    assignment.Apply(row);
                }
            }
            return selected.Count;
        }
    }
}
