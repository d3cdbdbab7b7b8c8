using VALNEVIK.Huxley.BusinessLayer.Queries;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>A query over the cash receipt (receive money and bank deposit) events.</summary>
    public class CashReceiptEventQuery : Query<ISAPICashReceiptEvent>
    {
    }
}
