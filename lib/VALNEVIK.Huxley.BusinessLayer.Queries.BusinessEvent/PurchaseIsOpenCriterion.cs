/*
 * Matches purchases whose IsOpen flag is true. It reads only the event itself and ignores the data
 * session passed in.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>The purchases not yet paid in full.</summary>
    public class PurchaseIsOpenCriterion : IQueryCriterion<ISAPIPurchaseEvent>
    {
        public bool IsMatch(IDataSession ds, ISAPIPurchaseEvent item)
        {
            return item.IsOpen;
        }
    }
}
