/*
 * Matches records on CardId through the PropertyCriterion base.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// The records with the card.
    /// </summary>
    public class CashReceiptTemplateCardIdCriterion : PropertyCriterion
    {
        /// <summary>
        /// Third argument is false, unlike the job, tax code and account criteria.
        /// </summary>
        public CashReceiptTemplateCardIdCriterion(int cardId)
            : base("CardId", cardId, false)
        {
        }
    }
}
