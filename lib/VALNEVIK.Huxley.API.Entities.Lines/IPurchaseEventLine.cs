namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A purchase line of the service, professional or miscellaneous layout: an amount, priced by the unit when it has units.</summary>
    public interface IPurchaseEventLine : IPurchaseEventFinancialLine
    {
        decimal? UnitCount { get; set; }

        decimal? UnitAmount { get; set; }

        decimal? UnitAmountForeign { get; set; }

        decimal? UnitAmountInclusive { get; set; }

        decimal? UnitAmountInclusiveForeign { get; set; }

        decimal? PercentDiscount { get; set; }
    }
}
