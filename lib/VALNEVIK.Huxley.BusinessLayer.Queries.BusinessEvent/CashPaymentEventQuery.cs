using VALNEVIK.Huxley.BusinessLayer.Queries;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>A query over the cash payment (spend money) events.</summary>
    public class CashPaymentEventQuery : Query<ISAPICashPaymentEvent>
    {
    }
}
