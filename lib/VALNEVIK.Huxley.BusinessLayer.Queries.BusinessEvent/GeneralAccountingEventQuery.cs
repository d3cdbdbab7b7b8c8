/*
 * A query over general accounting events, with all filtering inherited from Query.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    public class GeneralAccountingEventQuery : Query<ISAPIGeneralAccountingEvent>
    {
    }
}
