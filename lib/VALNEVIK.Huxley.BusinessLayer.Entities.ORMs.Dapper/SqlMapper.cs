using System.Collections.Generic;
using System.Data;

namespace VALNEVIK.Huxley.BusinessLayer.Entities.ORMs.Dapper
{
    /// <summary>
    /// The micro-ORM's query extension under the name the code imports; the work is done by the Dapper package.
    /// </summary>
    public static class SqlMapper
    {
        public static IEnumerable<T> Query<T>(this IDbConnection connection, string sql, object param = null)
        {
            return global::Dapper.SqlMapper.Query<T>(connection, sql, param);
        }
    }
}
