using VALNEVIK.Huxley.BusinessLayer.Queries;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>Built items (build item events) of one category.</summary>
    public class BuildItemCategoryIdCriterion : PropertyCriterion
    {
        public BuildItemCategoryIdCriterion(int categoryId)
            : base("CategoryId", categoryId, false)
        {
        }
    }
}
