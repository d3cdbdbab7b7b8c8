using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An item's totals for one Month and Year; each figure is nullable, so a figure never recorded
    /// stays distinct from zero.
    /// </summary>
    public class ItemRegister : EntityBase, ISAPIItemRegister
    {
        public int Month { get; set; }

        public int Year { get; set; }

        public int ItemId { get; set; }

        public decimal? SoldUnits { get; set; }

        public decimal? PurchaseUnits { get; set; }

        public decimal? SoldAmount { get; set; }

        public decimal? PurchaseAmount { get; set; }

        public decimal? CostOfSales { get; set; }

        public ISAPIItemRegister Clone()
        {
            return CloneAs<ISAPIItemRegister>();
        }
    }
}
