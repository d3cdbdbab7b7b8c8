/*
 * Matches card registers whose CardId equals the given card id.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.CardRegister
{
    /// <summary>The registers of one card.</summary>
    public class CardIdCriterion : IQueryCriterion<ISAPICardRegister>
    {
        private readonly int _cardId;

        public CardIdCriterion(int cardId)
        {
            _cardId = cardId;
        }

        public bool IsMatch(IDataSession ds, ISAPICardRegister item)
        {
            // There is no cast here, so any ISAPICardRegister implementation works.
            return item.CardId == _cardId;
        }
    }
}
