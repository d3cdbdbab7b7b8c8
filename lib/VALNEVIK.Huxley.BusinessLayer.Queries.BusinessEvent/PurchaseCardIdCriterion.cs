/*
 * Filters purchases on CardId, passing the name, the id and false to PropertyCriterion for the
 * comparison.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>The purchases from the supplier (card).</summary>
    public class PurchaseCardIdCriterion : PropertyCriterion
    {
        public PurchaseCardIdCriterion(int cardId)
            : base("CardId", cardId, false)
        {
        }
    }
}
