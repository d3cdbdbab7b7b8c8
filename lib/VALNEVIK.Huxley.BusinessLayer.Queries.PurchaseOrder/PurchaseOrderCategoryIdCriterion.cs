/*
 * Matches a record by its own CategoryId equalling the id; its lines are not searched, because
 * searchLines is false.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.PurchaseOrder
{
    /// <summary>
    /// The records with the category.
    /// </summary>
    public class PurchaseOrderCategoryIdCriterion : PropertyCriterion
    {
        public PurchaseOrderCategoryIdCriterion(int categoryId)
            : base("CategoryId", categoryId, false)
        {
        }
    }
}
