using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent
{
    /// <summary>
    /// Receipts of items of one category.
    /// </summary>
    public class ReceiveItemCategoryIdCriterion : IQueryCriterion<ISAPIReceiveItemEvent>
    {
        private readonly int _categoryId;

        public ReceiveItemCategoryIdCriterion(int categoryId)
        {
            _categoryId = categoryId;
        }

        public bool IsMatch(IDataSession ds, ISAPIReceiveItemEvent item)
        {
            return item.CategoryId == _categoryId;
        }
    }
}
