namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of PurchaseEvent records.
    /// </summary>
    public interface IPurchaseEventRepository
    {
    }
}
