namespace VALNEVIK.Huxley.API.Entities.TimeBilling
{
    /// <summary>
    /// What an activity came to in one month: the cost of sales, the sales and the units billed.
    /// </summary>
    public interface ITimeBillingTaskRegister
    {
        int Month { get; set; }

        decimal CostOfSales { get; set; }

        decimal Sales { get; set; }

        decimal Units { get; set; }
    }
}
