/*
 * Filters inventory adjustment events on CategoryId, leaving the comparison to PropertyCriterion
 * with false as its third argument.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>Inventory adjustments of one category.</summary>
    public class InventoryAdjustmentCategoryIdCriterion : PropertyCriterion
    {
        public InventoryAdjustmentCategoryIdCriterion(int categoryId)
            : base("CategoryId", categoryId, false)
        {
        }
    }
}
