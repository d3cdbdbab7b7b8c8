/*
 * Filters general accounting events on CategoryId through PropertyCriterion, with false as the
 * third argument.
 */
using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    public class GeneralAccountingCategoryIdCriterion : PropertyCriterion
    {
        public GeneralAccountingCategoryIdCriterion(int categoryId)
            : base("CategoryId", categoryId, false)
        {
        }
    }
}
