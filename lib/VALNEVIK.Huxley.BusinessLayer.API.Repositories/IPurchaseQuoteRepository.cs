namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of PurchaseQuote records.
    /// </summary>
    public interface IPurchaseQuoteRepository
    {
    }
}
