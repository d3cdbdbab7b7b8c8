/*
 * Business rules for jobs and their hierarchy. Each returns false after setting a code in
 * e.Result.Code. Unlike the budget rules, most of them fail with ParameterNotPassed when the
 * object is not of the expected interface. They cover unique job numbers, detail jobs without
 * children, when a job may become a header, parent links and nesting depth, the customer card, and
 * percent complete. ValidationJobHeader relies on three private helpers that ask the journal, job
 * balance and employee payment template services whether the job is in use. ValidationParentJobId
 * uses GetJobLevel to walk the parent chain and compares the result with MAXIMUM_HEADER_LEVEL.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Utilities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Journal;


namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Provides validation methods for the <see cref="Job" /> entity.
    /// </summary>
    public static class JobValidation
    {
        /// <summary>
        /// Deepest level at which ValidationParentJobId lets a header job sit, where a job with no
        /// parent counts as level 1.
        /// </summary>
        public const short MAXIMUM_HEADER_LEVEL = 3;

        /// <summary>
        /// Looks up a job by its Identifier and fails if a job with a different Id already uses
        /// that number. A job that finds itself keeps its own number on re-save.
        /// </summary>
        public static bool ValidationJobNumberExists(object businessObject, BusinessRuleArgs e)
        {
            var job = businessObject as IJob;
            if (job == null)
            {
                e.Result.Code = ValidationCodes.ParameterNotPassed;
                return false;
            }

            if (job != null)
            {
                var existingJob = (e.CompanyFile.Application.CreateService<IJobService>(e.CompanyFile) as ISAPIJobService).GetJobByIdentifier(job.Identifier);
                if (existingJob != null && existingJob.Id != job.Id)
                {
                    e.Result.Code = ValidationCodes.JobNumberExists;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks only detail (non-header) jobs: if the repository reports children under the job,
        /// the rule fails. As a result, a job that has children has to be a header.
        /// </summary>
        public static bool ValidationJobDetailHasNoChildren(object businessObject, BusinessRuleArgs e)
        {
            var job = businessObject as IJob;
            if (job == null)
            {
                e.Result.Code = ValidationCodes.ParameterNotPassed;
                return false;
            }

            if (!job.IsHeader)
            {
                // The company file, repository and data session are cast to the SAPI and
                // unit-of-work interfaces that JobHasChildren takes.
                var jobRepository = ((ISAPICompanyFile)e.CompanyFile).RepositoryFactory.GetRepository<ISAPIJob>() as IJobRepository;
                if (jobRepository.JobHasChildren((IUnitOfWork)e.DataSession, (ISAPIJob)job))
                {
                    e.Result.Code = ValidationCodes.JobDetailHasNoChildren;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs only when the job is a header and TrackIsHeader shows a change, that is, when the
        /// job is being turned into a header. The checks run in order and the first failure sets
        /// the code. Use on journal transactions, a nonzero cached budget, or job balances gives
        /// CantMakeHeader. After that, reimbursement tracking, invisibility and use on employee
        /// payment templates each give their own code.
        /// </summary>
        public static bool ValidationJobHeader(object businessObject, BusinessRuleArgs e)
        {
            ISAPIJob job = businessObject as ISAPIJob;
            if (job == null)
            {
                e.Result.Code = ValidationCodes.ParameterNotPassed;
                return false;
            }

            if (job.IsHeader && job.TrackIsHeader.Value != job.TrackIsHeader.OldValue)
            {
                // The three conditions are joined with ||, so the balance lookup is skipped once
                // journal use or a nonzero budget is found.
                if (JobUsedOnJournalTransactions(e.DataSession, e.CompanyFile, job.Id)
                    || job.CachedTotalBudget != decimal.Zero || HasJobBalances(e.DataSession, e.CompanyFile, job.Id))
                {
                    e.Result.Code = ValidationCodes.CantMakeHeader;
                    return false;
                }
                if (job.IsTrackingReimbursements)
                {
                    e.Result.Code = ValidationCodes.CantMakeHeaderTrackingReimbursements;
                    return false;
                }
                if (job.IsVisible == false)
                {
                    e.Result.Code = ValidationCodes.CantMakeHeaderInvisible;
                    return false;
                }
                if (JobUsedOnEmployeePaymentTemplates(e.DataSession, e.CompanyFile, job.Id))
                {
                    e.Result.Code = ValidationCodes.JobAssignedToPaymentTemplate;
                    return false;
                }

            }
            return true;
        }

        /// <summary>
        /// Asks the employee payment template service whether any template references this job id
        /// in the given data session.
        /// </summary>
        private static bool JobUsedOnEmployeePaymentTemplates(IDataSession ds, ICompanyFile companyFile, int jobId)
        {
            var employeePaymentTemplateService = companyFile.Application.CreateService<IEmployeePaymentTemplateService>(companyFile)
                as ISAPIEmployeePaymentTemplateService;
            return employeePaymentTemplateService.HasReferenceToJob(ds, jobId);
        }

        /// Checks for JournalTransactions with this job assigned.
        private static bool JobUsedOnJournalTransactions(IDataSession ds, ICompanyFile companyFile, int jobId)
        {
            // The count comes from the journal service, within the same data session as the rule,
            // and any count above zero means the job is in use.
            var journalTransactionService = companyFile.Application.CreateService<IJournalService>(companyFile)
                as ISAPIJournalService;

            return journalTransactionService.GetJournalTransactionsByJobIdCount(ds, jobId) > 0;
        }

        ///Checks to see if the header job contains opening or default balances.
        private static bool HasJobBalances(IDataSession ds, ICompanyFile companyFile, int jobId)
        {
            var jobBalanceService = companyFile.Application.CreateService<IJobBalanceService>(companyFile) as
                ISAPIJobBalanceService;
            var jobBalances = jobBalanceService.GetItemsByJobId(ds, jobId);
            // A balance row counts only if its current or opening balance is nonzero. For example,
            // rows holding 0 and 0 are ignored, so a job whose only rows are zeroed can still
            // become a header.
            return jobBalances.Any(t => t.CurrentBalance != decimal.Zero || t.OpeningBalance != decimal.Zero);
        }

        /// <summary>
        /// A job that names itself as parent fails with JobDetailHasNoChildren. For a header job
        /// with a parent, the depth from GetJobLevel must not exceed MAXIMUM_HEADER_LEVEL. For
        /// example, a header whose parent has a parent with no parent is level 3 and passes, while
        /// one level deeper is 4 and fails. Detail jobs skip the depth check.
        /// </summary>
        public static bool ValidationParentJobId(object businessObject, BusinessRuleArgs e)
        {
            var job = businessObject as IJob;
            if (job == null)
            {
                e.Result.Code = ValidationCodes.ParameterNotPassed;
                return false;
            }

            if (job.ParentJobId != null)
            {
                if (job.ParentJobId == job.Id)
                {
                    e.Result.Code = ValidationCodes.JobDetailHasNoChildren;
                    return false;
                }

                if (job.IsHeader)
                {
                    if (JobValidation.GetJobLevel(e.DataSession, e.CompanyFile, job) > JobValidation.MAXIMUM_HEADER_LEVEL)
                    {
                        e.Result.Code = ValidationCodes.ParentJobMustNotBeDeepterThanLevel;
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Recursive function to get the the hierarchial level of the job.
        /// </summary>
        /// <returns>Returns the JobLevel</returns>
        public static int GetJobLevel(IDataSession ds, ICompanyFile companyFile, IJob job)
        {
            // Starts at 1 for the job itself and adds one for each parent followed, so a root job
            // is level 1 and its child is level 2.
            short jobLevel = 1;

            if (job.ParentJobId != null)
            {
                ISAPIJobService jobService = companyFile.Application.CreateService<IJobService>(companyFile) as ISAPIJobService;

                // The first step uses the ParentJobId held on the passed object, so a parent set
                // in memory but not yet saved is honoured. Later steps use the stored parents.
                IJob currentJob = job;
                while (currentJob != null)
                {
                    if (currentJob.ParentJobId != null)
                    {
                        // Each step loads the parent by id. The loop ends when a job has no parent
                        // or the lookup returns null; in the null case the unloaded parent has
                        // already been counted.
                        currentJob = jobService.GetItemById(ds, (int)currentJob.ParentJobId);
                        jobLevel = (short)(jobLevel + 1);
                    }
                    else
                    {
                        currentJob = null;
                    }
                }
            }

            return jobLevel;
        }

        /// <summary>
        /// A job without a customer card passes. If a card is set, it must load and be of type
        /// Customer. Both a missing card and a card of another type set JobMcustomerCardiDnotfound.
        /// </summary>
        public static bool ValidationCustomerCardID(object businessObject, BusinessRuleArgs e)
        {
            var job = businessObject as IJob;
            if (job == null)
            {
                e.Result.Code = ValidationCodes.ParameterNotPassed;
                return false;
            }

            if (job.CustomerCardId != null)
            {
                var customerCard = e.Context.GetObjectById<ISAPICardService, ICard>(e.DataSession, (int)job.CustomerCardId);
                if (customerCard != null && customerCard.Type == CardType.Customer)
                    return true;

                e.Result.Code = ValidationCodes.JobMcustomerCardiDnotfound;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies to header jobs only. A new header fails when PercentCompleted is not 0. An
        /// existing header fails when its tracked percent complete has changed and the new value
        /// differs from TrackSystemModifyPercentComplete.Value, so a change that matches that
        /// tracked system value passes.
        /// </summary>
        public static bool ValidationPercentComplete(object businessObject, BusinessRuleArgs e)
        {
            var job = businessObject as ISAPIJob;
            if (job == null)
            {
                e.Result.Code = ValidationCodes.ParameterNotPassed;
                return false;
            }

            if (job.IsHeader)
            {
                if (job.IsNew && job.PercentCompleted != 0
                    || (!job.IsNew && job.TrackPercentComplete.OldValue != job.TrackPercentComplete.Value && job.TrackSystemModifyPercentComplete.Value != job.TrackPercentComplete.Value))
                {
                    e.Result.Code = ValidationCodes.JobCantChangePercentHeader;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Detail jobs fail when PercentCompleted is below 0, and header jobs are not checked. The
        /// decimal minimum is converted to double so it can be compared with PercentCompleted.
        /// </summary>
        public static bool ValidateMinimumValue(object businessObject, BusinessRuleArgs e)
        {
            ISAPIJob job = businessObject as ISAPIJob;
            decimal minimumValue = 0;
            if (job.IsHeader == false)
            {
                if (job.PercentCompleted < (double)minimumValue)
                {
                    e.Result.Code = ValidationCodes.ValueExceedsMinimumValue;
                    return false;
                }
            }
            return true;
        }
    }
}
