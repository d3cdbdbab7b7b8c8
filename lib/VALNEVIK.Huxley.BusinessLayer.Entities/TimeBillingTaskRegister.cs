/*
 * One month of an activity's time billing history: cost of sales, sales and units. Position gives
 * its place among the registers, and TimeBillingTaskRegistersId names the set it belongs to.
 */
using VALNEVIK.Huxley.API.Entities.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// One month of an activity's history.
    /// </summary>
    public class TimeBillingTaskRegister : EntityBase, ITimeBillingTaskRegister
    {
        public int TimeBillingTaskRegistersId { get; set; }

        public int Position { get; set; }

        public int Month { get; set; }

        public decimal CostOfSales { get; set; }

        public decimal Sales { get; set; }

        public decimal Units { get; set; }
    }
}
