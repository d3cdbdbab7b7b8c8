using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.PurchaseOrder
{
    /// <summary>
    /// The records with the card.
    /// </summary>
    public class CardIdCriterion : PropertyCriterion
    {
        public CardIdCriterion(int cardId)
            : base("CardId", cardId, false)
        {
        }
    }
}
