/*
 * Declares a report batch repository that finds batches by name, checks names for clashes and
 * makes new batch lines.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IReportBatchRepository : IRepository<ISAPIReportBatch>
    {
        /// <summary>
        /// Returns the batch interface, not its SAPI form, looked up by name in the caller's unit
        /// of work.
        /// </summary>
        IReportBatch GetReportBatchByName(IUnitOfWork uow, string batchName);

        IReportBatchLine GetNewReportBatchLine();

        /// <summary>
        /// Takes the batch's own id along with the name to test.
        /// </summary>
        bool IsNameUsedByOtherReportBatch(IUnitOfWork uow, int reportBatchId, string batchName);

    }
}
