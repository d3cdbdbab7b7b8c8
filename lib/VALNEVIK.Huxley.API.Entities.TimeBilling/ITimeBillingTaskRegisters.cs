using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.TimeBilling
{
    /// <summary>
    /// A time billing task registers of the company file.
    /// </summary>
    public interface ITimeBillingTaskRegisters : IAggregateRoot
    {
        int Id { get; }

        int TimeBillingTaskId { get; set; }

        int Year { get; set; }

        int Month { get; set; }

        decimal Units { get; set; }

        decimal Amount { get; set; }
    }
}
