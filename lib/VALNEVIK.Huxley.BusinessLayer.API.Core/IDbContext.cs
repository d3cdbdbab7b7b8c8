namespace VALNEVIK.Huxley.BusinessLayer.API.Core
{
    /// <summary>
    /// A data context of a company file (HuxleyDataContext).
    /// </summary>
    public interface IDbContext
    {
    }
}
