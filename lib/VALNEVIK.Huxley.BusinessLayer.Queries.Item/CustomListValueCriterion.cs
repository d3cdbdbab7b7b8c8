/*
 * Matches items whose custom list values contain the given value id.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.Item
{
    /// <summary>
    /// Items tagged with the custom list value.
    /// </summary>
    public class CustomListValueCriterion : IQueryCriterion<ISAPIItem>
    {
        private readonly int _valueId;

        public CustomListValueCriterion(int valueId)
        {
            _valueId = valueId;
        }

        public bool IsMatch(IDataSession ds, ISAPIItem item)
        {
            // This works on the ISAPIItem interface directly, so, unlike the card version, no cast
            // to a concrete entity is needed.
            return item.CustomListValues.Contains(_valueId);
        }
    }
}
