using System.Collections.Generic;

namespace VALNEVIK.Huxley.DataAccessLayer.Data
{
    /// <summary>
    /// A unit of work that runs a query of its own SQL, with named parameters, and hands back its rows.
    /// </summary>
    public interface IDynamicQueryContext
    {
        IEnumerable<T> ExecuteQuery<T>(string sql, object parameters);
    }
}
