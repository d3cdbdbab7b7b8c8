namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of PurchaseOrder records.
    /// </summary>
    public interface IPurchaseOrderRepository
    {
    }
}
