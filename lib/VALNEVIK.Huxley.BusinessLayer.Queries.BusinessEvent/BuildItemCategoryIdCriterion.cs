using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>
    /// Built items (build item events) of one category.
    /// </summary>
    public class BuildItemCategoryIdCriterion : IQueryCriterion<ISAPIBuildItemEvent>
    {
        private readonly int _categoryId;

        public BuildItemCategoryIdCriterion(int categoryId)
        {
            _categoryId = categoryId;
        }

        public bool IsMatch(IDataSession ds, ISAPIBuildItemEvent item)
        {
            return item.CategoryId == _categoryId;
        }
    }
}
