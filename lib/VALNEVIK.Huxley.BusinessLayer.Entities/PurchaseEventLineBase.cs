using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A line of a purchase (bill), of any layout; its place on the bill is LineNumber.</summary>
    public abstract class PurchaseEventLineBase : EntityBase, IPurchaseEventLineBase
    {
        public int? PurchaseEventId { get; set; }

        [ForeignKey(nameof(PurchaseEventId))]
        public PurchaseEvent PurchaseEvent { get; set; }

        public int LineNumber { get; set; }

        public string Description { get; set; }

        /// <summary>A copy of the line that belongs to no bill yet; amounts change sign for a reversal.</summary>
        public virtual PurchaseEventLineBase CloneLine(bool reverse)
        {
            var copy = (PurchaseEventLineBase)MemberwiseClone();
            copy.RecordID = 0;
            copy.PurchaseEventId = null;
            copy.PurchaseEvent = null;
            return copy;
        }
    }
}
