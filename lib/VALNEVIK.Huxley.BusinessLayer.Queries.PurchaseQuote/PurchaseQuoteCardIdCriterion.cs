using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.PurchaseQuote
{
    /// <summary>
    /// The records with the card.
    /// </summary>
    public class PurchaseQuoteCardIdCriterion : PropertyCriterion
    {
        public PurchaseQuoteCardIdCriterion(int cardId)
            : base("CardId", cardId, false)
        {
        }
    }
}
