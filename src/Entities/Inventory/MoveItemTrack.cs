/*
 * Plain value holder that pairs a moved quantity, held as a double, with its unit cost, held as a
 * decimal; both can be changed after construction.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.Entities.Inventory
{
    public class MoveItemTrack : ISAPIMoveItemTrack
    {
        public MoveItemTrack(double quantity, decimal unitCost)
        {
            Quantity = quantity;
            UnitCost = unitCost;
        }
        
        public decimal UnitCost { get; set; }

        public double Quantity { get; set; }
    }
}
