/*
 * One line of an inventory move: item, location, unit count, job and description, linked to its
 * move by InventoryMoveEventID.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A line of an inventory move.</summary>
    public class InventoryMoveEventLine : EntityBase, IInventoryMoveEventLine
    {
        public int? InventoryMoveEventID { get; set; }

        [ForeignKey(nameof(InventoryMoveEventID))]
        public InventoryMoveEvent InventoryMoveEvent { get; set; }

        public int LineNumber { get; set; }

        public int? ItemId { get; set; }

        public int? LocationId { get; set; }

        public decimal UnitCount { get; set; }

        public int? JobId { get; set; }

        public string Description { get; set; }

        public InventoryMoveEventLine CloneLine()
        {
            // Shallow copy with RecordID 0 and the parent key and navigation cleared, so the copy
            // belongs to no move and can be added to another.
            var copy = (InventoryMoveEventLine)MemberwiseClone();
            copy.RecordID = 0;
            copy.InventoryMoveEvent = null;
            copy.InventoryMoveEventID = null;
            return copy;
        }
    }
}
