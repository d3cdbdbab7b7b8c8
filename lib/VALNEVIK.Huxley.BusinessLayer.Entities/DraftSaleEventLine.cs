namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A service line of a draft sale, priced by the unit when it has units.</summary>
    public class DraftSaleEventLine : DraftSaleEventLineBase
    {
        public decimal? UnitCount { get; set; }

        public decimal? UnitAmount { get; set; }

        public decimal? PercentDiscount { get; set; }

        public string UnitOfMeasure { get; set; }
    }
}
