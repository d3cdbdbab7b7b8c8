using VALNEVIK.Huxley.Services.API.TimeBilling;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A time billing task registers of the company file.
    /// </summary>
    public class TimeBillingTaskRegisters : EntityBase, ISAPITimeBillingTaskRegisters
    {
        public ISAPITimeBillingTaskRegisters Clone()
        {
            return CloneAs<ISAPITimeBillingTaskRegisters>();
        }

        public int TimeBillingTaskId { get; set; }

        public int Year { get; set; }

        public int Month { get; set; }

        public decimal Units { get; set; }

        public decimal Amount { get; set; }
    }
}
