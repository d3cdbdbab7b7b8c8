namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of PurchaseEventTemplate records.
    /// </summary>
    public interface IPurchaseEventTemplateRepository
    {
    }
}
