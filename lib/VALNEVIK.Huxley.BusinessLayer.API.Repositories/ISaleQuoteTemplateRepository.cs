namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of SaleQuoteTemplate records.
    /// </summary>
    public interface ISaleQuoteTemplateRepository
    {
    }
}
