/*
 * Two report batch rules: the batch name must not be used by another batch, and a batch must have
 * at least one line. Objects that are not an IReportBatch pass both rules unchecked, because each
 * rule casts with "as" and returns true on null.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Used for validating <see cref="IReportBatch"/>.
    /// </summary>
    public static class ReportBatchValidation
    {
        public static bool ValidationReportBatchNameExists(object entity, BusinessRuleArgs args)
        {
            IReportBatch reportBatch = entity as IReportBatch;
            if (reportBatch == null)
            {
                return true;
            }

            Services.API.Core.ISAPICompanyFile companyFile = args.CompanyFile as Services.API.Core.ISAPICompanyFile;
            // The name check runs within the caller's data session, cast here to a unit of work
            // and handed to the repository query together with the batch's own Id and name.
            BusinessLayer.Core.IUnitOfWork unitOfWork = (BusinessLayer.Core.IUnitOfWork)args.DataSession;

            IReportBatchRepository reportBatchRepository = (IReportBatchRepository)companyFile.RepositoryFactory.GetRepository<Services.API.Entities.ISAPIReportBatch>();

            if (reportBatchRepository.IsNameUsedByOtherReportBatch(unitOfWork, reportBatch.Id, reportBatch.BatchName))
            {
                args.Result.Code = ValidationCodes.ReportBatchNameInUse;
                return false;
            }

            return true;
        }

        public static bool ValidationReportBatchLineCount(object entity, BusinessRuleArgs args)
        {
            IReportBatch reportBatch = entity as IReportBatch;

            if (reportBatch == null)
            {
                return true;
            }

            // A null Lines collection and an empty one both fail with ReportBatchLineMissing.
            if (reportBatch.Lines == null || reportBatch.Lines.Count == 0)
            {
                args.Result.Code = ValidationCodes.ReportBatchLineMissing;
                return false;
            }

            return true;
        }
    }
}
