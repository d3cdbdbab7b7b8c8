using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A job that transactions are tracked against: a header job groups the jobs below it, a detail job takes
    /// postings; the percent completed of a header comes from its jobs' budgets.
    /// </summary>
    public interface IJob : IAggregateRoot
    {
        int Id { get; }

        string Identifier { get; set; }

        string Name { get; set; }

        string Description { get; set; }

        string Contact { get; set; }

        string Manager { get; set; }

        bool IsHeader { get; set; }

        bool IsVisible { get; set; }

        bool IsTrackingReimbursements { get; set; }

        int? ParentJobId { get; set; }

        int? CustomerCardId { get; set; }

        double PercentCompleted { get; set; }

        IEnumerable<int> Children { get; }
    }
}
