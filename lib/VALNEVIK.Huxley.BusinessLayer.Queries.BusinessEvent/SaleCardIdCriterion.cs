/*
 * Filters sales on CardId, passing the name, the id and false to PropertyCriterion for the
 * comparison.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>The sales to the customer (card).</summary>
    public class SaleCardIdCriterion : PropertyCriterion
    {
        public SaleCardIdCriterion(int cardId)
            : base("CardId", cardId, false)
        {
        }
    }
}
