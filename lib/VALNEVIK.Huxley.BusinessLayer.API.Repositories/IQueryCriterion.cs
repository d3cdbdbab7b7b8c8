using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// A condition that an item of a query meets or not (the data session reads whatever else it needs).
    /// </summary>
    public interface IQueryCriterion<in T>
    {
        bool IsMatch(IDataSession ds, T item);
    }
}
