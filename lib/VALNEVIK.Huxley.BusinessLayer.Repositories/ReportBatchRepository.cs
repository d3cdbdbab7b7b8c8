/*
 * Looks up report batches by name, with their lines, and checks names against other batches.
 */
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Linq;
using System.Collections.Generic;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class ReportBatchRepository : RepositoryBase<ReportBatch, ISAPIReportBatch>, IReportBatchRepository
    {
        public IReportBatch GetReportBatchByName(IUnitOfWork uow, string batchName)
        {
            // Returns null when no batch has the name, and the batch's lines come loaded with it.
            return Table(uow).Include(b => b.Lines).FirstOrDefault(b => b.BatchName == batchName);
        }

        public IReportBatchLine GetNewReportBatchLine()
        {
            return new ReportBatchLine();
        }

        public bool IsNameUsedByOtherReportBatch(IUnitOfWork uow, int reportBatchId, string batchName)
        {
            // The batch's own record is left out, so keeping its name is no clash. A new batch
            // with RecordID 0 is checked against every saved batch.
            return Table(uow).Any(b => b.RecordID != reportBatchId && b.BatchName == batchName);
        }
    }
}
