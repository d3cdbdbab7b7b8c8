namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>An item line of a draft sale: units of an item at a unit price.</summary>
    public class DraftSaleEventItemLine : DraftSaleEventLineBase
    {
        public int? ItemId { get; set; }

        public decimal? UnitCount { get; set; }

        public decimal UnitAmount { get; set; }

        public decimal? PercentDiscount { get; set; }

        public string UnitOfMeasure { get; set; }
    }
}
