/*
 * Sums an item's inventory pool quantities through the data session and compares the total with
 * its restocking alert level.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Queries.Item
{
    /// <summary>
    /// Inventoried, purchased items whose units on hand (over all locations) are below their restocking alert level.
    /// </summary>
    public class StockAlertCriterion : IQueryCriterion<ISAPIItem>
    {
        public bool IsMatch(IDataSession ds, ISAPIItem item)
        {
            // Items that are not inventoried, not purchased, or have an alert level of zero or
            // less are rejected without touching the database.
            if (!item.IsInventoried || item.PurchasedItem == null || item.PurchasedItem.RestockingAlertLevel <= 0)
            {
                return false;
            }
            var itemId = item.Id;
            // Quantities are summed in memory after AsEnumerable, and an item with no pools sums
            // to zero and matches. Example: level 10 with pools of 3 and 4 gives 7, which matches,
            // while a total of exactly 10 does not.
            var onHand = ((HuxleyDataContext)ds).GetTable<InventoryPool>().Where(p => p.ItemId == itemId)
                .Select(p => p.Quantity).AsEnumerable().Sum();
            return onHand < item.PurchasedItem.RestockingAlertLevel;
        }
    }
}
