using VALNEVIK.Huxley.Services.API.OrderQuotes;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.PurchaseOrder
{
    /// <summary>
    /// A query over the PurchaseOrder records.
    /// </summary>
    public class PurchaseOrderQuery : Query<ISAPIPurchaseOrder>
    {
    }
}
