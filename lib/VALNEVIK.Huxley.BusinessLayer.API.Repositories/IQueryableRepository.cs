namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// A repository that runs queries over its items.
    /// </summary>
    public interface IQueryableRepository<T> : IRepository<T>
    {
    }
}
