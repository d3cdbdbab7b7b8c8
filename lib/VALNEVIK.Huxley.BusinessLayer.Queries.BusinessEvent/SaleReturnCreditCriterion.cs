/*
 * Matches sales with a negative InclusiveAmount that are still open. A sale at -50.00 that is open
 * matches; -50.00 closed or 50.00 open does not.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>The sale returns (credits) not yet settled in full.</summary>
    public class SaleReturnCreditCriterion : IQueryCriterion<ISAPISaleEvent>
    {
        public bool IsMatch(IDataSession ds, ISAPISaleEvent item)
        {
            return item.InclusiveAmount.Value < 0 && item.IsOpen;
        }
    }
}
