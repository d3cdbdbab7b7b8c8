using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A purchase line of the service layout: an amount, priced by the unit when it has units.</summary>
    public class PurchaseEventLine : PurchaseEventFinancialLine, IPurchaseEventLine
    {
        public decimal? UnitCount { get; set; }

        public decimal? UnitAmount { get; set; }

        public decimal? UnitAmountForeign { get; set; }

        public decimal? UnitAmountInclusive { get; set; }

        public decimal? UnitAmountInclusiveForeign { get; set; }

        public decimal? PercentDiscount { get; set; }
    }
}
