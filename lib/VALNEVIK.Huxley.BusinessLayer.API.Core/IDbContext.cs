namespace VALNEVIK.Huxley.BusinessLayer.API.Core
{
    /// <summary>
    /// A database context of the business layer; the sale and quote validations name it through a using alias.
    /// </summary>
    public interface IDbContext
    {
    }
}
