namespace VALNEVIK.Huxley.DataAccessLayer.EFEntityConfigurations
{
    /// <summary>
    /// The mapping of one entity to its table (a using alias names it; the data context maps the entities itself).
    /// </summary>
    public interface IDbConfiguration
    {
    }
}
