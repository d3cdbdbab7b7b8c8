using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.BusinessLayer.Core
{
    /// <summary>
    /// A data session whose repositories track the entities they read, insert and delete until SubmitChanges.
    /// </summary>
    public interface IUnitOfWork : IDataSession, ICacheableContext, VALNEVIK.Huxley.DataAccessLayer.Data.IDataContext
    {
        /// <summary>A unit of work that reads only: what it changes is not saved.</summary>
        bool ReadOnly { get; }


        VALNEVIK.Huxley.DataAccessLayer.Table<T> GetTable<T>() where T : class;

        /// <summary>A table's records, read without keeping track of them when trackChanges is false.</summary>
        System.Linq.IQueryable<T> GetTable<T>(bool trackChanges) where T : class;
    }
}
