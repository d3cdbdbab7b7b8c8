using System;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A schedule that falls due once.
    /// </summary>
    public interface ISingleEventSchedule : ISchedule
    {
        DateTime DueDate { get; set; }
    }
}
