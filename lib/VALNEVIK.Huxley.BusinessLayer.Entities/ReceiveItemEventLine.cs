using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A line of a receipt of items: units of an item received at a location at a unit cost, the purchase order
    /// line whose units it received, and the amount posted to the line's account.
    /// </summary>
    public class ReceiveItemEventLine : EntityBase, IReceiveItemEventLine, IAmountsLine
    {
        public int? ReceiveItemEventId { get; set; }

        [ForeignKey(nameof(ReceiveItemEventId))]
        public ReceiveItemEvent ReceiveItemEvent { get; set; }

        public int LineNumber { get; set; }

        public int? PurchaseOrderItemLineId { get; set; }

        public int? ItemId { get; set; }

        public int? LocationId { get; set; }

        public int? AccountId { get; set; }

        public int? JobId { get; set; }

        public string Description { get; set; }

        /// <summary>The number of units received, as stored.</summary>
        public decimal? UnitCount { get; set; }

        decimal IReceiveItemEventLine.UnitCount
        {
            get { return UnitCount ?? 0m; }
            set { UnitCount = value; }
        }

        decimal IInventoryBasedEventLine.UnitCount => UnitCount ?? 0m;

        /// <summary>The unit cost (tax exclusive), as stored.</summary>
        public decimal UnitPrice { get; set; }

        [NotMapped]
        public IMutableAmount UnitAmount => new MutableAmount(() => UnitPrice, v => UnitPrice = v);

        public decimal? UnitAmountForeign { get; set; }

        [Column("Amount")]
        public decimal AmountValue { get; set; }

        public decimal? AmountForeign { get; set; }

        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => AmountValue, v => AmountValue = v);

        /// <summary>A copy of the line that belongs to no receipt yet; units and amounts change sign for a reversal.</summary>
        public ReceiveItemEventLine CloneLine(bool reverse)
        {
            var copy = (ReceiveItemEventLine)MemberwiseClone();
            copy.RecordID = 0;
            copy.ReceiveItemEventId = null;
            copy.ReceiveItemEvent = null;
            if (reverse)
            {
                copy.UnitCount = -copy.UnitCount;
                copy.AmountValue = -copy.AmountValue;
                copy.AmountForeign = -copy.AmountForeign;
            }
            return copy;
        }
    }
}
