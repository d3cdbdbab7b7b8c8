using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The service side of a job: its child jobs, the budget totals kept for header jobs, and the values it was read with.
    /// </summary>
    public interface ISAPIJob : IJob, ICloneable<ISAPIJob>
    {
        decimal CachedTotalBudget { get; set; }

        decimal CachedBudgetedAmountCompleted { get; set; }

        ICollection<int> ChildrenTrackingCollection { get; }

        TrackedValue<int?> TrackParentJobId { get; }

        TrackedValue<bool> TrackIsHeader { get; }

        TrackedValue<double> TrackPercentComplete { get; }

        TrackedValue<double> TrackSystemModifyPercentComplete { get; }
    }
}
