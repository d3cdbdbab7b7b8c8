/*
 * A named report batch, an aggregate root, whose Lines each name one report.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IReportBatch : IAggregateRoot
    {
        int Id { get; }

        string BatchName { get; set; }

        ICollection<IReportBatchLine> Lines { get; }
    }
}
