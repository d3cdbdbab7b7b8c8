using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.Item
{
    /// <summary>
    /// Items of the number, in any case (the service picks the exact match).
    /// </summary>
    public class ItemNumberCriterion : IQueryCriterion<ISAPIItem>
    {
        private readonly string _itemNumber;

        public ItemNumberCriterion(string itemNumber)
        {
            _itemNumber = itemNumber;
        }

        public bool IsMatch(IDataSession ds, ISAPIItem item)
        {
            return string.Equals(item.ItemNumber, _itemNumber, StringComparison.OrdinalIgnoreCase);
        }
    }
}
