using VALNEVIK.Huxley.BusinessLayer.Queries;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>A query over business events of any kind; a query over one kind can start from it.</summary>
    public class BusinessEventQuery : Query<ISAPIBusinessEvent>
    {
    }
}
