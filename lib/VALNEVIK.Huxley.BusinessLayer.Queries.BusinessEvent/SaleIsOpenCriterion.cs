/*
 * Matches sales whose IsOpen flag is true. It reads only the event itself and ignores the data
 * session passed in.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>The sales not yet paid in full.</summary>
    public class SaleIsOpenCriterion : IQueryCriterion<ISAPISaleEvent>
    {
        public bool IsMatch(IDataSession ds, ISAPISaleEvent item)
        {
            return item.IsOpen;
        }
    }
}
