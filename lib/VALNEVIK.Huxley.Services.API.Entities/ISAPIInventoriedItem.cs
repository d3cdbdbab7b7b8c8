using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIInventoriedItem : IInventoriedItem
    {
        decimal LastPrice { get; set; }

        /// <summary>Units on hand from purchases and adjustments (the average cost's quantity).</summary>
        double QuantityOnHandForPurchasesAndAdjustments { get; set; }

        /// <summary>Value on hand from purchases and adjustments (the average cost's value).</summary>
        decimal CurrentValueOnHandForPurchasesAndAdjustments { get; set; }
    }
}
