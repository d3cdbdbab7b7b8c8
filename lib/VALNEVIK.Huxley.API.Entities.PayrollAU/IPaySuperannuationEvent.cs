using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>A payment of the employees' superannuation to their funds, out of an account.</summary>
    public interface IPaySuperannuationEvent : IBaseTransferEvent
    {
        /// <summary>The amount paid (the transfer event's amount as a number).</summary>
        new decimal Amount { get; set; }

        IList<IPaySuperannuationEventLine> Lines { get; }

        int? ReversedPaySuperannuationEventId { get; set; }
    }
}
