/*
 * One price matrix row: the price a sold item has at a price level for a quantity.
 */
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class SoldItemPriceMatrixLine : EntityBase, ISoldItemPriceMatrixLine
    {
        public int SoldItemId { get; set; }

        public int PriceLevelId { get; set; }

        public double Quantity { get; set; }

        public decimal PriceForQuantity { get; set; }
    }
}
