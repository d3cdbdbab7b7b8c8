namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of PurchaseOrderTemplate records.
    /// </summary>
    public interface IPurchaseOrderTemplateRepository
    {
    }
}
