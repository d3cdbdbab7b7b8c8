using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.PurchaseOrder
{
    /// <summary>
    /// The records with the card.
    /// </summary>
    public class PurchaseOrderCardIdCriterion : PropertyCriterion
    {
        public PurchaseOrderCardIdCriterion(int cardId)
            : base("CardId", cardId, false)
        {
        }
    }
}
