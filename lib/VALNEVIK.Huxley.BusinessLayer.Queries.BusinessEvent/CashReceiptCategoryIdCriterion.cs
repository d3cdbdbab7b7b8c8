/*
 * Filters cash receipt events on CategoryId, leaving the comparison to PropertyCriterion with
 * false as its third argument.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>The cash receipt events of the category.</summary>
    public class CashReceiptCategoryIdCriterion : PropertyCriterion
    {
        public CashReceiptCategoryIdCriterion(int categoryId)
            : base("CategoryId", categoryId, false)
        {
        }
    }
}
