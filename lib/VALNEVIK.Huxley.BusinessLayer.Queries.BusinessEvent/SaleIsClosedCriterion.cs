/*
 * Matches sales whose IsOpen flag is false. It is the exact opposite of SaleIsOpenCriterion, so
 * the two together split any set of sales.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>The sales paid in full (or overpaid).</summary>
    public class SaleIsClosedCriterion : IQueryCriterion<ISAPISaleEvent>
    {
        public bool IsMatch(IDataSession ds, ISAPISaleEvent item)
        {
            return !item.IsOpen;
        }
    }
}
