/*
 * Rules for the job on a non-financial inventory event line. A job that is set must not be a
 * header and must exist, and a job is required when the WarnTransactionNoJobAssigned preference is
 * on. Jobs are loaded through the company file's job repository inside the validation's unit of
 * work.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    ///<summary>Provides validation methods for the <see cref="INonFinancialInventoryEventLine"/> entity.</summary>
    public static class NonFinancialInventoryEventLineValidation
    {
        /// <summary>
        /// A line with no job passes. A job that cannot be loaded also passes here;
        /// ValidationLineJobIdExists is the rule that fails for that case.
        /// </summary>
        public static bool ValidationLineJobNotHeader(object businessObject, BusinessRuleArgs args)
        {
            ISAPICompanyFile companyFile = args.CompanyFile as ISAPICompanyFile;
            IUnitOfWork dataSession = (IUnitOfWork)args.DataSession;

            INonFinancialInventoryEventLine line = businessObject as INonFinancialInventoryEventLine;
            if (line != null)
            {
                if (line.JobId != null)
                {
                    ISAPIJob job = (ISAPIJob)companyFile.RepositoryFactory.GetRepository<ISAPIJob>()
                        .GetItemById(dataSession, (int)line.JobId);
                    if (job != null && job.IsHeader)
                    {
                        args.Result.Code = ValidationCodes.LineJobIsHeader;
                        return false;
                    }
                }
            }
            return true;
        }

        public static bool ValidationLineJobRequired(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;

            INonFinancialInventoryEventLine line = businessObject as INonFinancialInventoryEventLine;
            // Enforced only when the WarnTransactionNoJobAssigned preference is set. In that case
            // a JobId of null and a JobId of 0 both count as no job.
            if (args.Context.Preferences.WarnTransactionNoJobAssigned && line != null)
            {
                if (line.JobId == null || line.JobId == 0)
                {
                    args.Result.Code = ValidationCodes.LineJobIdIsRequired;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Unlike the other two rules, this one casts the object directly rather than with as. A
        /// null JobId passes, and a set JobId that the repository cannot load fails with
        /// JobNotFound.
        /// </summary>
        public static bool ValidationLineJobIdExists(object businessObject, BusinessRuleArgs args)
        {
            INonFinancialInventoryEventLine line = (INonFinancialInventoryEventLine)businessObject;

            if (line.JobId != null)
            {
                ISAPICompanyFile companyFile = args.CompanyFile as ISAPICompanyFile;
                IUnitOfWork dataSession = (IUnitOfWork)args.DataSession;

                ISAPIJob job = (ISAPIJob)companyFile.RepositoryFactory.GetRepository<ISAPIJob>()
                    .GetItemById(dataSession, (int)line.JobId);

                if (job == null)
                {
                    args.Result.Code = ValidationCodes.JobNotFound;
                    return false;
                }
            }
            return true;
        }
    }
}
