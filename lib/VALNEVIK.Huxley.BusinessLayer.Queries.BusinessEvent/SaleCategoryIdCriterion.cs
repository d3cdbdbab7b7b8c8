/*
 * Filters sales on CategoryId, passing the name, the id and false to PropertyCriterion for the
 * comparison.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>The sales of the category.</summary>
    public class SaleCategoryIdCriterion : PropertyCriterion
    {
        public SaleCategoryIdCriterion(int categoryId)
            : base("CategoryId", categoryId, false)
        {
        }
    }
}
