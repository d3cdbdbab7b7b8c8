/*
 * Computes a per-item average unit cost from a fixed set of event lines and caches each result by
 * item id. GetAverageCost calculates an item on its first request and returns the stored value
 * afterwards, so later calls for that item reuse the first result. For purchase events the unit
 * count is scaled by an optional per-item buy ratio before dividing.
 */
using System.Collections.Generic;

using VALNEVIK.Huxley.BusinessLayer.API;

using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    public class BusinessEventAverageCostCalculator<TIEventLine> : ISAPIItemAverageCostCalculator
        where TIEventLine : class, IInventoryAmountEventLine, IBusinessObjectLine
    {
        private readonly IEnumerable<TIEventLine> _eventItemLines;
        private readonly bool _isPurchaseType;
        /// <summary>
        /// Per-item factor applied to unit counts for purchase events; a null argument becomes an
        /// empty map, so every item then falls back to a ratio of 1.0.
        /// </summary>
        private readonly Dictionary<int, double> _itemBuyRatioDic;
        private readonly Dictionary<int, decimal> _averageCostDictionary = new Dictionary<int, decimal>();

        public BusinessEventAverageCostCalculator(IEnumerable<TIEventLine> eventItemLines, bool isPurchaseType = false, Dictionary<int, double> itemBuyRatioDic = null)
        {
            _isPurchaseType = isPurchaseType;
            _itemBuyRatioDic = itemBuyRatioDic ?? new Dictionary<int, double>();
            _eventItemLines = eventItemLines;
        }

        public decimal GetAverageCost(int itemId)
        {
            if (!_averageCostDictionary.ContainsKey(itemId))
            {
                _averageCostDictionary.Add(
                    itemId, CalculateAverageCost(itemId));
            }

            return _averageCostDictionary[itemId];
        }

        /// <summary>
        /// Sums TotalAmount and UnitCount over the lines for the item, e.g. 10 units at 50 and 5
        /// units at 25 give 75 / 15 = 5; for a purchase with ratio 2.5 the divisor becomes 37.5 and
        /// the cost 2.
        /// </summary>
        private decimal CalculateAverageCost(int itemId)
        {
            decimal totalAmount = decimal.Zero, totalUnitCount = decimal.Zero;

            foreach (var eventItemLine in _eventItemLines)
            {
                if (eventItemLine.ItemId == itemId)
                {
                    totalAmount += eventItemLine.TotalAmount;
                    totalUnitCount += eventItemLine.UnitCount;
                }
            }

            // A zero or negative unit total, including an item with no lines, yields zero instead
            // of dividing.
            if (totalUnitCount > decimal.Zero)
            {
                if (_isPurchaseType)
                {
                    if (!_itemBuyRatioDic.TryGetValue(itemId, out double ratio))
                    {
                        ratio = 1.0;
                    }
                    totalUnitCount *= (decimal)ratio;
                }

                // Use the Buy unit for average cost calculation
                return totalAmount / totalUnitCount;
            }

            return decimal.Zero;
        }
    }
}
