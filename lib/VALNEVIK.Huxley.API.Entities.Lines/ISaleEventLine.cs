namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A service line of a sale event: an amount sold on an income account, priced by the unit when it has units.
    /// </summary>
    public interface ISaleEventLine : ISaleEventFinancialLine
    {
        decimal? UnitCount { get; set; }

        decimal? UnitAmount { get; set; }

        decimal? UnitAmountForeign { get; set; }

        decimal? UnitAmountInclusive { get; set; }

        decimal? UnitAmountInclusiveForeign { get; set; }

        decimal? PercentDiscount { get; set; }
    }
}
