/*
 * Filters purchases on CategoryId, passing the name, the id and false to PropertyCriterion for the
 * comparison.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>The purchases of the category.</summary>
    public class PurchaseCategoryIdCriterion : PropertyCriterion
    {
        public PurchaseCategoryIdCriterion(int categoryId)
            : base("CategoryId", categoryId, false)
        {
        }
    }
}
