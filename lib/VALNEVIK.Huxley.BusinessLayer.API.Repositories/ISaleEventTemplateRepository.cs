namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of SaleEventTemplate records.
    /// </summary>
    public interface ISaleEventTemplateRepository
    {
    }
}
