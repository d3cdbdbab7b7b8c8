namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of SaleOrderTemplate records.
    /// </summary>
    public interface ISaleOrderTemplateRepository
    {
    }
}
