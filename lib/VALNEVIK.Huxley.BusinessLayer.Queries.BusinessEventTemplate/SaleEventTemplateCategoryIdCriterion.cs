/*
 * Matches records on CategoryId through the PropertyCriterion base.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEventTemplate
{
    /// <summary>
    /// The records with the category.
    /// </summary>
    public class SaleEventTemplateCategoryIdCriterion : PropertyCriterion
    {
        /// <summary>
        /// Third argument is false, unlike the job, tax code and account criteria.
        /// </summary>
        public SaleEventTemplateCategoryIdCriterion(int categoryId)
            : base("CategoryId", categoryId, false)
        {
        }
    }
}
