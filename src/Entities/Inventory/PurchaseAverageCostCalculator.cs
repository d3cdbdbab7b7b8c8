/*
 * Average-cost calculator that ignores the item id and returns, for every item, the single cost
 * fixed at construction.
 */
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.Entities.Inventory
{
    public class PurchaseAverageCostCalculator : ISAPIItemAverageCostCalculator
    {
        private readonly decimal _averageCost;

        public PurchaseAverageCostCalculator(decimal averageCost)
        {
            _averageCost = averageCost;
        }

        public decimal GetAverageCost(int itemId)
        {
            return _averageCost;
        }
    }
}
