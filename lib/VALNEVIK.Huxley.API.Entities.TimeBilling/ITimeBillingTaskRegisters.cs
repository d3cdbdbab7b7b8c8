using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.TimeBilling
{
    /// <summary>
    /// An activity's history for a financial year: a register a month, in the order of the year.
    /// </summary>
    public interface ITimeBillingTaskRegisters : IAggregateRoot
    {
        int Id { get; }

        int TimeBillingTaskId { get; set; }

        int Year { get; set; }

        bool IsNew { get; }

        IEnumerable<ITimeBillingTaskRegister> Registers { get; }
    }
}
