/*
 * Serves report batches: it looks one up by name and hands out new batch lines from the
 * report-batch repository, and each public entry point calls Authorize first. The parameterless
 * GetNewReportBatchLine opens a unit of work and forwards to the session-taking overload, which
 * authorizes again before asking the repository for a fresh line.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
namespace VALNEVIK.Huxley.Services.Entities
{
    [RegisterProfiledType(typeof(IReportBatchService), ProductCode.Company, ComplianceRegion.None)]
    [ServiceModel.EndpointContract(typeof (IIntReportBatchService))]
    public class ReportBatchService : BusinessObjectService<IReportBatch, ISAPIReportBatch>, ISAPIReportBatchService, IIntReportBatchService, IReportBatchService
    {
        public ReportBatchService(ICompanyFile cf) : base(cf) {}

        public IReportBatch GetItemByBatchName(string batchName)
        {
            Authorize();
            // The unit of work is disposed only after the repository has returned the batch found
            // for that name.
            using(IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return ((IReportBatchRepository)Repository).GetReportBatchByName(uow, batchName);
            }
        }

        public IReportBatchLine GetNewReportBatchLine()
        {
            Authorize();
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(false))
            {
                return GetNewReportBatchLine((IDataSession)uow);
            }
        }

        public IReportBatchLine GetNewReportBatchLine(IDataSession ds)
        {
            Authorize();
            // The line comes from the repository resolved by the ReportBatchRepository property
            // below, not from the inherited Repository that GetItemByBatchName uses.
            return ReportBatchRepository.GetNewReportBatchLine();
        }

        /// <summary>
        /// This is resolved from the company file's repository factory on every access rather than
        /// cached; it is keyed by the ISAPIReportBatch type, and the cast throws if the factory
        /// returns another repository type.
        /// </summary>
        private IReportBatchRepository ReportBatchRepository
        {
            get { return (IReportBatchRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIReportBatch>(); }
        }

        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, IReportBatch itemToDelete)
        {
            var results = new List<IValidationResult>();
            var batch = (ISAPIReportBatch) itemToDelete;
            var bus = (ReportBatch) itemToDelete;
            var repo = (IReportBatchRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIReportBatch>();
            return results;
        }
    }
}
