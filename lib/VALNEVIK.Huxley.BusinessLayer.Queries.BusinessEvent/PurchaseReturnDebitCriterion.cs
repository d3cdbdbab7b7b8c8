using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>The purchase returns: debits (a negative total) not yet settled in full.</summary>
    public class PurchaseReturnDebitCriterion : IQueryCriterion<ISAPIPurchaseEvent>
    {
        public bool IsMatch(IDataSession ds, ISAPIPurchaseEvent item)
        {
            return item.InclusiveAmount.Value < 0 && item.IsOpen;
        }
    }
}
