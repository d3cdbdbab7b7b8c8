using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A schedule: the actions (ids) that run when it falls due.
    /// </summary>
    public interface ISchedule : IAggregateRoot
    {
        int Id { get; }

        string Name { get; set; }

        IList<int> Actions { get; }
    }
}
