/*
 * Filters cash payment templates on CategoryId, leaving the comparison to PropertyCriterion with
 * false as its third argument.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// The records with the category.
    /// </summary>
    public class CashPaymentTemplateCategoryIdCriterion : PropertyCriterion
    {
        public CashPaymentTemplateCategoryIdCriterion(int categoryId)
            : base("CategoryId", categoryId, false)
        {
        }
    }
}
