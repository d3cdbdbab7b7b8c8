using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>An item line of a sale: a number of units of an item, sold from a location, at a unit price.</summary>
    public class SaleEventItemLine : SaleEventFinancialLine, ISaleEventItemLine, VALNEVIK.Huxley.BusinessLayer.API.IInventoryAmountEventLine, VALNEVIK.Huxley.BusinessLayer.API.IInventoryBasedEventLine
    {
        public int? ItemId { get; set; }

        public int? LocationId { get; set; }

        public decimal? UnitCount { get; set; }

        /// <summary>The unit price (tax exclusive), as stored.</summary>
        public decimal UnitAmount { get; set; }

        public decimal? UnitAmountForeign { get; set; }

        public decimal? UnitAmountInclusive { get; set; }

        public decimal? UnitAmountInclusiveForeign { get; set; }

        public decimal PercentDiscount { get; set; }

        public string UnitOfMeasure { get; set; }

        decimal IItemLine.UnitCount
        {
            get => UnitCount ?? 0m;
            set => UnitCount = value;
        }

        decimal VALNEVIK.Huxley.BusinessLayer.API.IInventoryBasedEventLine.UnitCount => UnitCount ?? 0m;

        decimal VALNEVIK.Huxley.BusinessLayer.API.IInventoryAmountEventLine.UnitCount => UnitCount ?? 0m;

        /// <summary>The amount of the units sold with their tax.</summary>
        [NotMapped]
        public decimal TotalAmount => AmountValue + (TaxTransaction?.EffectiveTaxAmount.Value ?? 0m);

        IMutableAmount IItemLine.UnitAmount => new MutableAmount(() => UnitAmount, v => UnitAmount = v);

        public override SaleEventLineBase CloneLine(bool reverse)
        {
            var copy = (SaleEventItemLine)base.CloneLine(reverse);
            if (reverse)
                copy.UnitCount = -UnitCount;
            return copy;
        }
    }
}
