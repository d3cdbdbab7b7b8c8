/*
 * Matches purchases whose IsOpen flag is false. It is the exact opposite of
 * PurchaseIsOpenCriterion, so the two together split any set of purchases.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>The purchases paid in full (or overpaid).</summary>
    public class PurchaseIsClosedCriterion : IQueryCriterion<ISAPIPurchaseEvent>
    {
        public bool IsMatch(IDataSession ds, ISAPIPurchaseEvent item)
        {
            return !item.IsOpen;
        }
    }
}
