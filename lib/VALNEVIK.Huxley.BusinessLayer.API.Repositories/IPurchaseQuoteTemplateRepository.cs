namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of PurchaseQuoteTemplate records.
    /// </summary>
    public interface IPurchaseQuoteTemplateRepository
    {
    }
}
