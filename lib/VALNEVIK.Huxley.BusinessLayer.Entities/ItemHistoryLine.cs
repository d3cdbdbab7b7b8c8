using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An item's history for one year and period; the figures are nullable, so an unrecorded figure
    /// stays distinct from zero.
    /// </summary>
    public class ItemHistoryLine : EntityBase, ISAPIItemHistoryLine
    {
        public int ItemId { get; set; }

        public Item Item { get; set; }

        public int HistoryYear { get; set; }

        public int HistoryPeriod { get; set; }

        public double? SoldUnits { get; set; }

        public decimal? SoldAmount { get; set; }

        public double? BoughtUnits { get; set; }

        public decimal? PurchaseAmount { get; set; }
    }
}
