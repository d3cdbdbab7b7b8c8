using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace VALNEVIK.Huxley.DataAccessLayer.Data.BulkOperations
{
    /// <summary>
    /// The rows a set-based operation works on: those whose selected key is among the values (or, with
    /// IncludeItems false, not among them).
    /// </summary>
    public class ItemSetSpecifier<T, TKey>
    {
        public Expression<Func<T, TKey>> PropertySelector { get; set; }

        public IEnumerable<TKey> Values { get; set; }

        public bool IncludeItems { get; set; }
    }
}
