/*
 * Filters item receipt events on CategoryId, leaving the comparison to PropertyCriterion with
 * false as its third argument.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>Receipts of items of one category.</summary>
    public class ReceiveItemCategoryIdCriterion : PropertyCriterion
    {
        public ReceiveItemCategoryIdCriterion(int categoryId)
            : base("CategoryId", categoryId, false)
        {
        }
    }
}
