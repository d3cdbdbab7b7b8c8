/*
 * Filters cash payment events on CategoryId, handing the name, the id and false to
 * PropertyCriterion for the comparison.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>The cash payment events of the category.</summary>
    public class CashPaymentCategoryIdCriterion : PropertyCriterion
    {
        public CashPaymentCategoryIdCriterion(int categoryId)
            : base("CategoryId", categoryId, false)
        {
        }
    }
}
