using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// One due recurring transaction of a batch run: its schedule, the validation of its actions, the events
    /// created and whether the batch that ran it was committed.
    /// </summary>
    public interface IRecurringTransactionDescription
    {
        IPeriodicSchedule Schedule { get; }

        bool NotifyUser { get; }

        int NotifyUserId { get; }

        KeyValuePair<bool, IEnumerable<IValidationResult>> Validation { get; }

        IEnumerable<IEventCreatedFromTemplate> Events { get; }

        bool IsSuccessed { get; set; }
    }
}
