using VALNEVIK.Huxley.Services.API.OrderQuotes;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.SaleOrder
{
    /// <summary>
    /// A query over the SaleOrder records.
    /// </summary>
    public class SaleOrderQuery : Query<ISAPISaleOrder>
    {
    }
}
