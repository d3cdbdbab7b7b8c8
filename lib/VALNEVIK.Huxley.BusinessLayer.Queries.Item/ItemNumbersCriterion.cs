/*
 * Matches items whose item number is in a set built from the given numbers.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.Item
{
    /// <summary>
    /// Items whose number is one of the numbers given.
    /// </summary>
    public class ItemNumbersCriterion : IQueryCriterion<ISAPIItem>
    {
        private readonly HashSet<string> _itemNumbers;

        public ItemNumbersCriterion(IEnumerable<string> itemNumbers)
        {
            // A null sequence yields an empty set, so nothing matches; duplicates collapse, and
            // the default comparer makes lookups case-sensitive.
            _itemNumbers = new HashSet<string>(itemNumbers ?? Enumerable.Empty<string>());
        }

        public bool IsMatch(IDataSession ds, ISAPIItem item)
        {
            // The null test keeps items without a number from matching, even when null was among
            // the numbers given.
            return item.ItemNumber != null && _itemNumbers.Contains(item.ItemNumber);
        }
    }
}
