using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A purchase line of the service, professional or miscellaneous layout: an amount, priced by the unit when it
    /// has units. Each layout is a class of its own, so that the layout rule tells them apart.
    /// </summary>
    public abstract class PurchaseEventUnitLine : PurchaseEventFinancialLine, IPurchaseEventLine
    {
        public decimal? UnitCount { get; set; }

        public decimal? UnitAmount { get; set; }

        public decimal? UnitAmountForeign { get; set; }

        public decimal? UnitAmountInclusive { get; set; }

        public decimal? UnitAmountInclusiveForeign { get; set; }

        public decimal? PercentDiscount { get; set; }
    }
}
