using VALNEVIK.Huxley.Services.API.OrderQuotes;
namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of PurchaseOrder records.
    /// </summary>
    public interface IPurchaseOrderRepository : IRepository<ISAPIPurchaseOrder>
    {
        /// <summary>Whether any of the orders has been made into a bill.</summary>
        bool IsConvertedToBill(VALNEVIK.Huxley.API.Core.IDataSession ds, System.Collections.Generic.IEnumerable<int> purchaseOrderIds);
    }
}
