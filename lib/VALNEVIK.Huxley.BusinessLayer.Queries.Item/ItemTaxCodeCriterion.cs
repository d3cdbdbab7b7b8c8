/*
 * Matches items whose sell tax code or buy tax code equals the given id.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.Item
{
    /// <summary>
    /// Items that are sold or bought with the tax code.
    /// </summary>
    public class ItemTaxCodeCriterion : IQueryCriterion<ISAPIItem>
    {
        private readonly int? _taxCodeId;

        public ItemTaxCodeCriterion(int? taxCodeId)
        {
            _taxCodeId = taxCodeId;
        }

        public bool IsMatch(IDataSession ds, ISAPIItem item)
        {
            // The sold and purchased sides are each checked only when present, and a match on
            // either side is enough.
            return (item.SoldItem != null && item.SoldItem.SellTaxCodeId == _taxCodeId)
                || (item.PurchasedItem != null && item.PurchasedItem.BuyTaxCodeId == _taxCodeId);
        }
    }
}
