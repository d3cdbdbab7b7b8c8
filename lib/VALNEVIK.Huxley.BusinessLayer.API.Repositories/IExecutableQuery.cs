using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// A query that a repository runs over its items: the items that meet it.
    /// </summary>
    public interface IExecutableQuery<T>
    {
        IEnumerable<T> Execute(IDataSession ds, IEnumerable<T> items);
    }
}
