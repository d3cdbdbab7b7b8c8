using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>An item line of a purchase: a number of units of an item, received at a location, at a unit price.</summary>
    public class PurchaseEventItemLine : PurchaseEventFinancialLine, IPurchaseEventItemLine, IInventoryBasedEventLine, IInventoryAmountEventLine
    {
        public int? ItemId { get; set; }

        public int? LocationId { get; set; }

        public decimal UnitCount { get; set; }

        /// <summary>The unit price (tax exclusive), as stored.</summary>
        public decimal UnitPrice { get; set; }

        [NotMapped]
        public IMutableAmount UnitAmount => new MutableAmount(() => UnitPrice, v => UnitPrice = v);

        public decimal? UnitAmountForeign { get; set; }

        public decimal? UnitAmountInclusive { get; set; }

        public decimal? UnitAmountInclusiveForeign { get; set; }

        public decimal PercentDiscount { get; set; }

        /// <summary>The cost of the units: their amount with the tax posted to the purchase (not claimed), as their inventory transactions value them.</summary>
        [NotMapped]
        public decimal TotalAmount => AmountValue + (StoredTaxTransaction?.Component.OfType<PostEventComponent>().Sum(c => c.Amount) ?? 0m);

        IAmount IPurchaseEventItemLine.TotalAmount => new ComputedAmount(() => TotalAmount);

        public override PurchaseEventLineBase CloneLine(bool reverse)
        {
            var copy = (PurchaseEventItemLine)base.CloneLine(reverse);
            if (reverse)
                copy.UnitCount = -UnitCount;
            return copy;
        }
    }
}
