using VALNEVIK.Huxley.Services.API.OrderQuotes;
namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of PurchaseOrder records.
    /// </summary>
    public interface IPurchaseOrderRepository : IRepository<ISAPIPurchaseOrder>
    {
    }
}
