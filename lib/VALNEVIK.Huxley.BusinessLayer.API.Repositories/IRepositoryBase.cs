namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// Any repository, whatever it holds.
    /// </summary>
    public interface IRepositoryBase
    {
    }
}
