namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A line of an activity transaction: the units of an activity billed, their sales and their cost of sales.
    /// </summary>
    public interface IActivityTransactionLine
    {
        int Id { get; }

        int? ActivityId { get; set; }

        decimal? BillUnits { get; set; }

        decimal? SalesAmount { get; set; }

        decimal? CostOfSaleAmount { get; set; }
    }
}
