using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The accounts a new inventoried item starts with.
    /// </summary>
    public class InventoryItemDefaultAccountIds : IInventoryItemDefaultAccountIds
    {
        public int? AssetAccountId { get; set; }

        public int? IncomeAccountId { get; set; }

        public int? CostOfSalesAccountId { get; set; }
    }
}
