using VALNEVIK.Huxley.BusinessLayer.Queries;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>A query over the customer payment events.</summary>
    public class ReceivePaymentEventQuery : Query<ISAPIReceivePaymentEvent>
    {
    }
}
