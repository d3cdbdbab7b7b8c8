/*
 * Matches a record by its own CategoryId equalling the id; its lines are not searched, because
 * searchLines is false.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.SaleOrder
{
    /// <summary>
    /// The records with the category.
    /// </summary>
    public class SaleOrderCategoryIdCriterion : PropertyCriterion
    {
        public SaleOrderCategoryIdCriterion(int categoryId)
            : base("CategoryId", categoryId, false)
        {
        }
    }
}
