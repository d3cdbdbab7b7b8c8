/*
 * Filters employee pay events on CategoryId, passing the name, the id and false to
 * PropertyCriterion, which does the comparison.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>The employee pays of the category.</summary>
    public class EmployeePaymentEventCategoryIdCriterion : PropertyCriterion
    {
        public EmployeePaymentEventCategoryIdCriterion(int categoryId)
            : base("CategoryId", categoryId, false)
        {
        }
    }
}
