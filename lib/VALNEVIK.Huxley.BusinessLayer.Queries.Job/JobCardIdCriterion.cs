/*
 * Matches jobs whose customer card id equals the given card id.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.Job
{
    /// <summary>
    /// Jobs of one customer card.
    /// </summary>
    public class JobCardIdCriterion : IQueryCriterion<ISAPIJob>
    {
        private readonly int _cardId;

        public JobCardIdCriterion(int cardId)
        {
            _cardId = cardId;
        }

        public bool IsMatch(IDataSession ds, ISAPIJob item)
        {
            // This is plain equality on CustomerCardId, so one criterion selects the jobs of
            // exactly one card.
            return item.CustomerCardId == _cardId;
        }
    }
}
