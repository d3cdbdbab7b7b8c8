/*
 * Implements the job service. It offers read queries over the job hierarchy: parent, detail and
 * top-most parent jobs, children, jobs by number, and jobs by card split by completion. It also
 * supplies the insert, update and delete hooks that keep that hierarchy consistent. Most public
 * readers authorize, open a read-only unit of work and materialize the results before it is
 * disposed; the overloads that take a session leave it to the caller. Insert and update maintain
 * the parent's children collection, move cached financial balances between parents, and recompute
 * cached budgets and percent complete up the tree. Deletion has a validation step that yields
 * errors and warnings, and a pre-delete step that strips references to the job, then deletes its
 * sub-jobs, caches and budgets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.GeneralLedger;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.BankFeeds;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.API.Services.OrderQuote;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.ApplicationServices.API.AccountBalanceCachingService;
using VALNEVIK.Huxley.ApplicationServices.API.EntityServices.JobCaching;
using VALNEVIK.Huxley.ApplicationServices.API.EventManagementServices;
using VALNEVIK.Huxley.BusinessEventPublisher.API;
using VALNEVIK.Huxley.BusinessLayer.API.BusinessProvidersApi.BusinessProviders.Event;
using VALNEVIK.Huxley.BusinessLayer.API.BusinessProvidersApi.BusinessProviders.EventTemplate;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities.GeneralLedger;
using VALNEVIK.Huxley.BusinessLayer.EntityServices.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.InventoryServices;
using VALNEVIK.Huxley.BusinessLayer.ItemSummary;
using VALNEVIK.Huxley.BusinessLayer.Queries;
using VALNEVIK.Huxley.BusinessLayer.Queries.Job;
using VALNEVIK.Huxley.BusinessLayer.SaleOrderCaching;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.EntityFramework.Core;
using VALNEVIK.Huxley.Extensions.Extensions;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.ServiceModel.DataContracts;
using VALNEVIK.Huxley.ServiceModel.Helpers;
using VALNEVIK.Huxley.ServiceModel.ServiceControl;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityFinancial;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Journal;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.Queries.CheckIntegrityJob;
using VALNEVIK.Huxley.Services.API.Queries.Job;
using VALNEVIK.Huxley.Services.API.TimeBilling.Services;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.VersionIndependent.Utilities;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;
using HuxleyAPI = VALNEVIK.Huxley.API.Entities;
using HuxleyContracts = VALNEVIK.Huxley.ServiceModel.DataContracts;
using HuxleyEnums = VALNEVIK.Huxley.API.Enums;
using HuxleySvcAPI = VALNEVIK.Huxley.Services.API.Entities;
using IDbConfiguration = VALNEVIK.Huxley.DataAccessLayer.EFEntityConfigurations.IDbConfiguration;

namespace VALNEVIK.Huxley.Services.Entities
{
	[RegisterProfiledType(typeof(IJobService))]
	[EndpointContract(typeof(IIntJobService))]
	public class JobService : BusinessObjectService<IJob, ISAPIJob>,
		ISAPIJobService, IIntJobService
	{
		/// <summary>
		/// Created on first use by the JobFinancialService property and then reused for the
		/// lifetime of this service instance.
		/// </summary>
		private ISAPIJobFinancialService _jobFinancialService;
		/// <summary>
		/// Created on first use by the JobCacheService property and then reused, like
		/// _jobFinancialService.
		/// </summary>
		private ISAPIJobCacheService _jobCacheService;

        public JobService(ICompanyFile cf)
			: base(cf)
		{
		}

		private ISAPIJobFinancialService JobFinancialService
		{
			// The null-coalescing assignment creates the financial service only on the first read,
			// so later reads share one instance bound to this company file.
			get { return _jobFinancialService ?? (_jobFinancialService = CompanyFile.Application.CreateService<ISAPIJobFinancialService>(CompanyFile)); }
		}

		protected IIntCompanyPreferences CompanyPreferences
		{
			get
			{
				// A new preferences service is created on every read, so nothing is cached here.
				// The `as` cast yields null if the returned preferences do not implement
				// IIntCompanyPreferences.
				return CreateService<ICompanyPreferencesService>().GetPreferences() as IIntCompanyPreferences;
			}
		}

		private ISAPIJobCacheService JobCacheService
		{
			// The created IJobCacheService is cast to ISAPIJobCacheService, so creation throws
			// InvalidCastException if the returned service does not implement it.
			get { return _jobCacheService ?? (_jobCacheService = (ISAPIJobCacheService)CompanyFile.Application.CreateService<IJobCacheService>(CompanyFile)); }
		}

		private IEnumerable<HuxleySvcAPI.ISAPIJob> GetParentJobsQuery(IDataSession ds)
		{
		    // Both the repository and the session are cast, so a session that is not an
		    // IUnitOfWork throws InvalidCastException. The same pattern holds for every query
		    // helper below.
		    return ((IJobRepository)Repository).GetParentJobs((IUnitOfWork)ds);
		}

        public IEnumerable<IJob> GetParentJobs(IDataSession ds)
        {
            Authorize();

            // The query is returned unmaterialized, so the caller must enumerate it while ds is
            // still open.
            return GetParentJobsQuery(ds).Cast<IJob>();
        }

		public IEnumerable<IJob> GetParentJobs()
		{
			Authorize();

			using (IDataSession uow = CompanyFile.GetNewUnitOfWork(isReadOnly: true))
			{
                // ToList runs the query before the using block disposes the unit of work; a lazy
                // sequence returned here would be enumerated against a disposed session.
                return GetParentJobsQuery(uow).ToList<ISAPIJob>().Cast<IJob>();
			}
		}

		private IEnumerable<HuxleySvcAPI.ISAPIJob> GetDetailJobsQuery(IDataSession ds)
		{
			return ((IJobRepository)Repository).GetDetailJobs((IUnitOfWork)ds);
		}

		public IList<IJob> GetDetailJobs()
		{
			Authorize();

			using (IDataSession uow = CompanyFile.GetNewUnitOfWork(isReadOnly: true))
			{
				// Materialized inside the using block for the same reason as GetParentJobs.
				return GetDetailJobsQuery(uow).Cast<IJob>().ToList<IJob>();
			}
		}

		public IList<IJob> GetDetailJobs(IJob parentJob)
		{
			Authorize();

			using (IDataSession uow = CompanyFile.GetNewUnitOfWork(isReadOnly: true))
			{
				// Delegates to GetDetailJobsByParentJob, which authorizes again and materializes
				// the children before this unit of work is disposed.
				return this.GetDetailJobsByParentJob(uow, parentJob);
			}
		}

		private IEnumerable<HuxleySvcAPI.ISAPIJob> GetTopMostParentJobsQuery(IDataSession ds)
		{
			return ((IJobRepository)Repository).GetTopMostParentJobs((IUnitOfWork)ds);
		}

		public IEnumerable<IJob> GetTopMostParentJobs(IDataSession ds)
		{
			// There is no Authorize call and no materialization, so the caller owns both the
			// session and the timing of enumeration.
			return GetTopMostParentJobsQuery(ds).Cast<IJob>();
		}

		public IEnumerable<IJob> GetTopMostParentJobs()
		{
			Authorize();

			using (IDataSession uow = CompanyFile.GetNewUnitOfWork(isReadOnly: true))
			{
				return this.GetTopMostParentJobsQuery(uow).ToList<ISAPIJob>().Cast<IJob>();
			}
		}

		private IJob GetJobByNumberQuery(IDataSession ds, string jobNumber)
		{
			return ((IJobRepository)Repository).GetJobByNumber((IUnitOfWork)ds, jobNumber);
		}

		public IJob GetJobByNumber(IDataSession ds, string jobNumber)
		{
			// Unlike GetJobByIdentifier, this overload does not authorize and runs on the caller's
			// session.
			return this.GetJobByNumberQuery(ds, jobNumber);
		}

		public IJob GetJobByIdentifier(string jobNumber)
		{
			Authorize();

			using (IDataSession uow = CompanyFile.GetNewUnitOfWork(isReadOnly: true))
			{
				// Despite its name, this method looks the job up by its number. It returns
				// whatever the repository yields for an unknown number.
				return this.GetJobByNumberQuery(uow, jobNumber);
			}
		}

		private IEnumerable<HuxleySvcAPI.ISAPIJob> GetJobChildren(IDataSession ds, ISAPIJob parentJob)
		{
			return ((IJobRepository)Repository).GetJobChildren((IUnitOfWork)ds, parentJob);
		}

		public IList<IJob> GetDetailJobsByParentJob(IDataSession ds, IJob parentJob)
		{
			Authorize();

			// The cast to ISAPIJob throws InvalidCastException if parentJob is some other IJob
			// implementation.
			return GetJobChildren(ds, (HuxleySvcAPI.ISAPIJob)parentJob)
				.Cast<IJob>()
				.ToList<IJob>();
		}

		/// <summary>
		/// Get a list of related jobs for the card
		/// </summary>
		/// <param name="ds">The data session</param>
		/// <param name="cardId">The card</param>
		/// <returns>A list of IJob related to card</returns>
		private IEnumerable<IJob> GetJobsByCard(IDataSession ds, int cardId)
		{
			return ((IJobRepository)Repository).GetJobsByCard((IUnitOfWork)ds, cardId).Cast<IJob>();
		}

		public IEnumerable<IJob> GetJobsByCard(IDataSession ds, ICard card)
		{
			Authorize();
			// A null card throws NullReferenceException on card.Id; only the id is passed on to
			// the private overload.
			return this.GetJobsByCard(ds, card.Id);
		}

        public void IncrementJobBudget(IDataSession ds, int jobId, decimal amountToIncrement)
        {
            // The cast assumes the item found for jobId is an ISAPIJob.
            var job = (ISAPIJob)GetItemById(ds, jobId);

            // Only this job's cached budget changes; percent complete and ancestor totals are not
            // recalculated here. A negative amount lowers the budget.
            job.CachedTotalBudget += amountToIncrement;

            UpdateItem(ds, job, false);
        }

        /// <summary>
        /// Recomputes cached budget and percent complete for the trees touched by this job's
        /// parent. If the job has a parent, the new parent's root tree is recalculated; if the
        /// parent changed, the job's amounts are added to the new direct parent and its ancestors,
        /// and the old parent's subtree is recalculated. If the job has no parent but had an old
        /// one, the old parent's root tree is recalculated. Otherwise nothing is done.
        /// </summary>
        public void RecalculateCachedTotalBudgetAndPercentCompleteForHierarchy(IDataSession ds, ISAPIJob job)
        {
            // A null job is accepted so callers can pass the result of an `as` cast.
            if (job == null)
            {
                return;
            }            

            if (job.ParentJobId.HasValue)
            {
                // The walk starts at the direct parent and climbs to the root of the job's current
                // tree.
                var rootHeaderJob = GetRootHeaderJob(ds, (ISAPIJob)GetItemById(ds, job.ParentJobId.Value));

                this.RecalculateTreePercentCompleted(ds, rootHeaderJob);

                // After the root recalculation, rootHeaderJob is pointed back at the direct
                // parent. This makes AddJobAmountsToParent start one level above the job instead
                // of at the root.
                if (rootHeaderJob.Id != job.ParentJobId.GetValueOrDefault())
                {
                    rootHeaderJob = (ISAPIJob)GetItemById(ds, job.ParentJobId.Value);
                }

                // The parent differs from the tracked old value, so the job has been moved, or
                // newly given a parent.
                if (job.TrackParentJobId.OldValue != job.ParentJobId)
                {
                    //this is for moving a job from one folder to another
                    AddJobAmountsToParent(ds, job, rootHeaderJob);

                    //recaltulate percent complete of the old tree
                    if (job.TrackParentJobId.OldValue.HasValue)
                    {
                        // Only the former direct parent's subtree is recalculated here, not the
                        // root of the old tree.
                        rootHeaderJob = (ISAPIJob)GetItemById(ds, job.TrackParentJobId.OldValue.Value);
                        this.RecalculateTreePercentCompleted(ds, rootHeaderJob);
                    }
                }
            }
            else if (job.TrackParentJobId.OldValue.HasValue)
            {
                var rootHeaderJob = GetRootHeaderJob(ds, (ISAPIJob)GetItemById(ds, job.TrackParentJobId.OldValue.Value));

                this.RecalculateTreePercentCompleted(ds, rootHeaderJob);
            }
        }

        /// <summary>
        /// Follows ParentJobId links until it reaches a job with no parent, loading each ancestor
        /// through GetItemById. A job with no parent is returned as is.
        /// </summary>
        private ISAPIJob GetRootHeaderJob(IDataSession ds, ISAPIJob headerJob)
        {
            while (headerJob.ParentJobId.HasValue)
            {
                headerJob = (ISAPIJob)GetItemById(ds, headerJob.ParentJobId.Value);
            }
            return headerJob;
        }

        /// <summary>
        /// Adds the job's completed amount and budget to headerJob and then to every ancestor above
        /// it, recomputing and saving each ancestor in turn. For example, a job with budget 100 and
        /// 50 completed raises each ancestor's budget by 100 and completed amount by 50.
        /// </summary>
        private void AddJobAmountsToParent(IDataSession ds, ISAPIJob job, ISAPIJob headerJob)
        {
            if (headerJob == null)
            {
                // Stops the recursion. A null start adds nothing.
                return;
            }
            headerJob.CachedBudgetedAmountCompleted += job.CachedBudgetedAmountCompleted;
            headerJob.CachedTotalBudget += job.CachedTotalBudget;

            // Percent complete is recomputed from the newly added totals before the header is
            // written to the repository.
            UpdatePercentCompleted(headerJob);

            UpdateItemToRepository((IUnitOfWork)ds, headerJob);

            // The root has been reached, so the recursion stops.
            if (!headerJob.ParentJobId.HasValue)
            {
                return;
            }
            headerJob = (ISAPIJob)GetItemById(ds, headerJob.ParentJobId.Value);
            AddJobAmountsToParent(ds, job, headerJob);
        }

        /// <summary>
        /// Percent complete is completed amount over total budget, times 100. For example, budget
        /// 200 with 50 completed gives 25. A zero budget gives 0 rather than dividing by zero.
        /// </summary>
        private static void UpdatePercentCompleted(ISAPIJob headerJob)
        {
            headerJob.PercentCompleted = headerJob.CachedTotalBudget == decimal.Zero ? 0 :
                (double)((decimal)100 * headerJob.CachedBudgetedAmountCompleted / headerJob.CachedTotalBudget);
            // The computed percentage is mirrored into the system-modify tracker alongside
            // PercentCompleted.
            headerJob.TrackSystemModifyPercentComplete.Value = headerJob.PercentCompleted;
        }

        /// <summary>
        /// Recursively rebuilds cached totals and returns this job's completed amount. A detail job
        /// derives its completed amount from its own budget and percent. For example, a budget of
        /// 400 at 25 percent gives 100. A header resets its totals to zero and sums its children,
        /// then derives percent complete. For example, children of (400, 25%) and (100, 100%) give
        /// 200 completed of 500, so 40 percent. Every job visited is written back to the
        /// repository.
        /// </summary>
        private decimal RecalculateTreePercentCompleted(IDataSession ds, ISAPIJob job)
        {
            if (job.IsHeader)
            {
                job.CachedBudgetedAmountCompleted = decimal.Zero;
                job.CachedTotalBudget = decimal.Zero;
                foreach (var id in job.Children)
                {
                    // The header's own id is skipped in case it appears in its children, which
                    // would otherwise recurse into itself.
                    if (job.Id != id)
                    {
                        var childJob = (ISAPIJob)GetItemById(ds, id);
                        job.CachedBudgetedAmountCompleted += this.RecalculateTreePercentCompleted(ds, childJob);
                        // A child's budget is read after its own recursive call, so a header child
                        // contributes its freshly summed budget.
                        job.CachedTotalBudget += childJob.CachedTotalBudget;
                    }
                }

                // As in UpdatePercentCompleted, a zero total budget yields 0 percent.
                job.PercentCompleted = job.CachedTotalBudget == decimal.Zero ? 0 :
                (double)((decimal)100 * job.CachedBudgetedAmountCompleted / job.CachedTotalBudget);
                job.TrackSystemModifyPercentComplete.Value = job.PercentCompleted;
            }
            else
            {
                // Percent complete is a double, so it is cast to decimal before the
                // multiplication.
                job.CachedBudgetedAmountCompleted = job.CachedTotalBudget
                    * (decimal)job.PercentCompleted / 100;
            }

            // The `as` cast passes null if ds is not an IUnitOfWork.
            this.UpdateItemToRepository(ds as IUnitOfWork, job);
            return job.CachedBudgetedAmountCompleted;
        }

		public IList<IJob> GetJobsByCard(int cardId)
		{
			Authorize();

			using (IDataSession uow = CompanyFile.GetNewUnitOfWork(isReadOnly: true))
			{
				// The private overload is lazy, so ToList runs it before the unit of work is
				// disposed.
				return this.GetJobsByCard(uow, cardId).ToList<IJob>();
			}
		}

		private IEnumerable<HuxleySvcAPI.ISAPIJob> GetCompleteJobsByCard(IDataSession ds, int cardId)
		{
			var query = new JobQuery();
			query.Add(new JobCardIdCriterion(cardId));
			// Only jobs at exactly 100 percent complete, restricted to the given card, are
			// selected.
			query.Add(new JobPercentageCompleteCriterion(100));

			return ((IJobRepository)Repository).GetItems((IUnitOfWork)ds, query);
		}

		public IList<IJob> GetCompleteJobsByCard(int cardId)
		{
			Authorize();

			using (IDataSession uow = CompanyFile.GetNewUnitOfWork(isReadOnly: true))
			{
				return this.GetCompleteJobsByCard(uow, cardId).Cast<IJob>().ToList<IJob>();
			}
		}

		private IEnumerable<HuxleySvcAPI.ISAPIJob> GetIncompleteJobsByCard(IDataSession ds, int cardId)
		{
			var query = new JobQuery();
			query.Add(new JobCardIdCriterion(cardId));
			// The same 100 percent criterion is negated, so this query returns the card's jobs
			// that are not at 100 percent.
			query.AddNot(new JobPercentageCompleteCriterion(100));

			return ((IJobRepository)Repository).GetItems((IUnitOfWork)ds, query);
		}

		public IList<IJob> GetIncompleteJobsByCard(int cardId)
		{
			Authorize();

			using (IDataSession uow = CompanyFile.GetNewUnitOfWork(isReadOnly: true))
			{
				return this.GetIncompleteJobsByCard(uow, cardId).Cast<IJob>().ToList<IJob>();
			}
		}

		/// <summary>
		/// Collects delete blockers. A header with children, a journal reference, a
		/// recurring-transaction reference and a bank feed rule reference are errors. A reference
		/// from employee payment templates is only a warning.
		/// </summary>
		protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, IJob itemToDelete)
		{
			var results = new List<IValidationResult>();

			//Validate Parent-child relationship
			if (itemToDelete.IsHeader && GetJobChildren(ds, (HuxleySvcAPI.ISAPIJob)itemToDelete).Any())
			{
				results.Add(new ValidationResult
				{
					BusinessObject = itemToDelete,
					Severity = Severity.Error,
					Code = ValidationCodes.JobHierarchyReferenceJob
				});
			}

			if (IsJobReferencedByJournalTransaction(ds, itemToDelete))
			{
				results.Add(new ValidationResult
				{
					BusinessObject = itemToDelete,
					Severity = Severity.Error,
					Code = ValidationCodes.JobReferenceJournal
				});
			}

			if (IsJobReferencedByEmployeePaymentTemplates(ds, itemToDelete))
			{
				results.Add(new ValidationResult
				{
					BusinessObject = itemToDelete,
					Severity = Severity.Warning,
					Code = ValidationCodes.JobReferenceEmployeePaymentTemplates
				});
			}

		    // Recurring-transaction references block deletion only when the company preference
		    // WarnTransactionNoJobAssigned is on.
		    if (CompanyPreferences.WarnTransactionNoJobAssigned && IsJobReferencedByRecurringTransactions(ds, itemToDelete))
			{
				results.Add(new ValidationResult
				{
					BusinessObject = itemToDelete,
					Severity = Severity.Error,
					Code = ValidationCodes.JobReferencedByRecurringTransactions
				});
			}

			// The bank feed rule check runs only when no earlier error or warning was added, so at
			// most one of them reports it.
			if (results.Count == 0 && IsJobReferencedByBankFeedRule(ds, itemToDelete))
		    {
		        results.Add(new ValidationResult
		        {
		            BusinessObject = itemToDelete,
		            Severity = Severity.Error,
                    Code = ValidationCodes.JobReferencedByBankFeedRule
                });
		    }

            return results;
		}

		/// <summary>
		/// Runs the pre-delete cleanup in order. References are removed and submitted first. Then
		/// sub-jobs, caches and budgets are deleted, and budgets trigger a hierarchy recalculation.
		/// Journal and bank feed rule references are cleared last.
		/// </summary>
		protected override void OnBeforeItemDelete(IDataSession ds, IJob itemToDelete)
		{
			RemoveReferences(ds, itemToDelete);

			//Job and Sub-Jobs
			DeleteAllSubJobs(ds, itemToDelete);

			//Caches
			DeleteJobCaches(ds, itemToDelete);

			//Budgets
			DeleteJobBudgets(ds, itemToDelete);

			// Journal references are checked again here, and removed through the journal service
			// only when present.
			if (IsJobReferencedByJournalTransaction(ds, itemToDelete))
			{
				var journalService = (ISAPIJournalService)CompanyFile.Application.CreateService<IJournalService>(CompanyFile);
				journalService.RemoveJobReferencedByJournalTransactions(ds, itemToDelete.Id);
			}

			// The bank feed rule removal runs unconditionally and takes no session.
			CompanyFile.Application.CreateService<IBankFeedRuleService>(CompanyFile).RemoveJobReferenced(itemToDelete.Id);
		}

		/// <summary>
		/// Strips the job from ten event services, from sale and purchase orders and quotes, and
		/// from activity slips, each only when a reference exists. Payroll details and timesheets
		/// are cleared unconditionally, and recurring templates are cleared when any of them refers
		/// to the job. The job is then detached from its parent and the changes are submitted.
		/// </summary>
		private void RemoveReferences(IDataSession ds, IJob itemToDelete)
		{
			RemoveJobReferencedByEvents<ISaleEventService>(ds, itemToDelete);
			RemoveJobReferencedByEvents<IPurchaseEventService>(ds, itemToDelete);
			RemoveJobReferencedByEvents<IReceiveItemEventService>(ds, itemToDelete);
			RemoveJobReferencedByEvents<ICashPaymentService>(ds, itemToDelete);
			RemoveJobReferencedByEvents<ICashReceiptService>(ds, itemToDelete);
			RemoveJobReferencedByEvents<IGeneralAccountingService>(ds, itemToDelete);
			RemoveJobReferencedByEvents<IEmployeePaymentEventService>(ds, itemToDelete);
			RemoveJobReferencedByEvents<ITransferMoneyEventService>(ds, itemToDelete);
			RemoveJobReferencedByEvents<IBuildItemEventService>(ds, itemToDelete);
			RemoveJobReferencedByEvents<IInventoryAdjustmentEventService>(ds, itemToDelete);

			var saleOrderService = (ISAPISaleOrderService)CompanyFile.Application.CreateService<ISaleOrderService>(CompanyFile);
			var hasSalesOrders = saleOrderService.HasEventsReferenceJobId(ds, itemToDelete.Id);

			if (hasSalesOrders)
			{
				saleOrderService.RemoveJobReferencedByEvents(ds, itemToDelete.Id);
			}

			var saleQuoteService = (ISAPISaleQuoteService)CompanyFile.Application.CreateService<ISaleQuoteService>(CompanyFile);
			var hasSaleQuotes = saleQuoteService.HasEventsReferenceJobId(ds, itemToDelete.Id);

			if (hasSaleQuotes)
			{
				saleQuoteService.RemoveJobReferencedByEvents(ds, itemToDelete.Id);
			}

			var purchaseOrderService = (ISAPIPurchaseOrderService)CompanyFile.Application.CreateService<IPurchaseOrderService>(CompanyFile);
			var hasPurchaseOrders = purchaseOrderService.HasEventsReferenceJobId(ds, itemToDelete.Id);

			if (hasPurchaseOrders)
			{
				purchaseOrderService.RemoveJobReferencedByEvents(ds, itemToDelete.Id);
			}

			var purchaseQuoteService = (ISAPIPurchaseQuoteService)CompanyFile.Application.CreateService<IPurchaseQuoteService>(CompanyFile);
			var hasPurchaseQuotes = purchaseQuoteService.HasEventsReferenceJobId(ds, itemToDelete.Id);

			if (hasPurchaseQuotes)
			{
				purchaseQuoteService.RemoveJobReferencedByEvents(ds, itemToDelete.Id);
			}

			var activitySlipService = (ISAPIActivitySlipService)CompanyFile.Application.CreateService<IActivitySlipService>(CompanyFile);
			var hasActivitySlips = activitySlipService.HasReferenceToJob(ds, itemToDelete.Id);

			if (hasActivitySlips)
			{
				activitySlipService.RemoveJobReferences(ds, itemToDelete.Id);
			}

			var empPayrollDetailsService = (ISAPIEmployeePayrollDetailsService)CompanyFile.Application
				.CreateService<IEmployeePayrollDetailsService>(CompanyFile);
			empPayrollDetailsService.RemoveJobReferenced(ds, itemToDelete.Id);

			var timesheetService = (ISAPITimesheetEntryService)CompanyFile.Application
				.CreateService<ITimesheetEntryService>(CompanyFile);
			timesheetService.RemoveJobReferences(ds, itemToDelete.Id);

			if (IsJobReferencedByRecurringTransactions(ds, itemToDelete))
			{
				RemoveJobReferencedByTemplates(ds, itemToDelete.Id);
			}

            // The parent is cleared first. RemoveJobParentReference then acts only when the
            // tracked old parent exists and differs from the tracked current one, and in that case
            // it removes this job from the old parent's children.
            itemToDelete.ParentJobId = null;
			this.RemoveJobParentReference(ds, (ISAPIJob)itemToDelete);

			var uow = ds as IUnitOfWork;
			if (uow != null)
			{
				// Submits all the reference removals above before the sub-job, cache and budget
				// deletions in OnBeforeItemDelete.
				uow.SubmitChanges();
			}
			else
			{
				// This throws only after every removal above has already been issued on ds.
				throw new ApplicationException("The passed instance of IDataSession is not an instance of IUnitOfWork");
			}
		}

		/// <summary>
		/// Clears the job from the same nine recurring template services that
		/// IsJobReferencedByRecurringTransactions checks, and also from employee payroll details.
		/// </summary>
		private void RemoveJobReferencedByTemplates(IDataSession ds, int jobId)
		{
			var genAcctEventTemplateService = (ISAPIGeneralAccountingEventTemplateService)CompanyFile.Application
				.CreateService<IGeneralAccountingEventTemplateService>(CompanyFile);
			genAcctEventTemplateService.RemoveJobReferencedByEvents(ds, jobId);

			var saleEventTemplateService = (ISAPISaleEventTemplateService)CompanyFile.Application
				.CreateService<ISaleEventTemplateService>(CompanyFile);
			saleEventTemplateService.RemoveJobReferencedByEvents(ds, jobId);

			var purchaseEventTemplateService = (ISAPIPurchaseEventTemplateService)CompanyFile.Application
				.CreateService<IPurchaseEventTemplateService>(CompanyFile);
			purchaseEventTemplateService.RemoveJobReferencedByEvents(ds, jobId);

			var cashPaymentEventTemplateService = (ISAPICashPaymentEventTemplateService)CompanyFile.Application
				.CreateService<ICashPaymentEventTemplateService>(CompanyFile);
			cashPaymentEventTemplateService.RemoveJobReferencedByEvents(ds, jobId);

			var cashReceiptEventTemplateService = (ISAPICashReceiptEventTemplateService)CompanyFile.Application
				.CreateService<ICashReceiptEventTemplateService>(CompanyFile);
			cashReceiptEventTemplateService.RemoveJobReferencedByEvents(ds, jobId);

			var purchaseOrderTemplateService = (ISAPIPurchaseOrderTemplateService)CompanyFile.Application
				.CreateService<IPurchaseOrderTemplateService>(CompanyFile);
			purchaseOrderTemplateService.RemoveJobReferencedByEvents(ds, jobId);

			var purchaseQuoteTemplateService = (ISAPIPurchaseQuoteTemplateService)CompanyFile.Application
				.CreateService<IPurchaseQuoteTemplateService>(CompanyFile);
			purchaseQuoteTemplateService.RemoveJobReferencedByEvents(ds, jobId);

			var saleOrderTemplateService = (ISAPISaleOrderTemplateService)CompanyFile.Application
				.CreateService<ISaleOrderTemplateService>(CompanyFile);
			saleOrderTemplateService.RemoveJobReferencedByEvents(ds, jobId);

			var saleQuoteTemplateService = (ISAPISaleQuoteTemplateService)CompanyFile.Application
				.CreateService<ISaleQuoteTemplateService>(CompanyFile);
			saleQuoteTemplateService.RemoveJobReferencedByEvents(ds, jobId);

			var empPayrollDetailsService = (ISAPIEmployeePayrollDetailsService)CompanyFile.Application
				.CreateService<IEmployeePayrollDetailsService>(CompanyFile);
			empPayrollDetailsService.RemoveJobReferenced(ds, jobId);
		}

		private void DeleteAllSubJobs(IDataSession ds, IJob itemToDelete)
		{
			// The children ids are copied into a list first, so deleting a child cannot change the
			// collection being iterated.
			var ids = itemToDelete.Children.ToList();
			foreach (int id in ids)
			{
				IJob childJob = GetItemById(ds, id);
				// Each child is deleted through DeleteItem on the same session, not just removed
				// from the collection.
				DeleteItem(ds, childJob);
			}
		}

		private void DeleteJobBudgets(IDataSession ds, IJob job)
		{
			var jobBudgetService = (ISAPIJobBudgetService)CompanyFile.Application
				.CreateService<IJobBudgetService>(CompanyFile);

			// The budgets are materialized before deletion so the loop does not enumerate a query
			// while it deletes from it.
			var budgetList = jobBudgetService.GetJobBudgetsByJobId(ds, job.Id).ToList();

			foreach (var budget in budgetList)
			{
				jobBudgetService.DeleteItem(ds, budget);
			}

			// With the budgets gone, cached totals and percent complete are recomputed for the
			// trees around this job.
			this.RecalculateCachedTotalBudgetAndPercentCompleteForHierarchy(ds, (ISAPIJob)job);
		}

		private void DeleteJobCaches(IDataSession ds, IJob job)
		{
			JobFinancialService.DeleteCachesByJob(ds, job);
		}

		/// <summary>
		/// TServiceType selects which event service to create. The created service must also
		/// implement ISAPIEventManagementServiceBase, or the cast throws InvalidCastException.
		/// </summary>
		private void RemoveJobReferencedByEvents<TServiceType>(IDataSession ds, IJob itemToDelete)
			where TServiceType : IService
		{
			var eventService = (ISAPIEventManagementServiceBase)CompanyFile.Application
				.CreateService<TServiceType>(CompanyFile);

			if (eventService.HasEventsReferenceJobId(ds, itemToDelete.Id))
			{
				eventService.RemoveJobReferencedByEvents(ds, itemToDelete.Id);
			}
		}

		private bool IsJobReferencedByJournalTransaction(IDataSession ds, IJob itemToDelete)
		{
			var journalService = (ISAPIJournalService)CompanyFile.Application
				.CreateService<IJournalService>(CompanyFile);

			return journalService.HasReferenceToJob(ds, itemToDelete.Id);
		}

		private bool IsJobReferencedByEmployeePaymentTemplates(IDataSession ds, IJob itemToDelete)
		{
			var templateService = (ISAPIEmployeePaymentTemplateService)CompanyFile.Application
					.CreateService<IEmployeePaymentTemplateService>(CompanyFile);

			return templateService.HasReferenceToJob(ds, itemToDelete.Id);
		}

		private bool IsJobReferencedByRecurringTransactions(IDataSession ds, IJob itemToDelete)
		{
			// The nine template services are checked in turn, and the first one that refers to the
			// job ends the search with true.
			if (CreateService<ISAPISaleEventTemplateService>().HasReferenceJobId(ds, itemToDelete.Id))
			{
				return true;
			}

			if (CreateService<ISAPICashPaymentEventTemplateService>().HasReferenceJobId(ds, itemToDelete.Id))
			{
				return true;
			}

			if (CreateService<ISAPICashReceiptEventTemplateService>().HasReferenceJobId(ds, itemToDelete.Id))
			{
				return true;
			}

			if (CreateService<ISAPIGeneralAccountingEventTemplateService>().HasReferenceJobId(ds, itemToDelete.Id))
			{
				return true;
			}

			if (CreateService<ISAPIPurchaseEventTemplateService>().HasReferenceJobId(ds, itemToDelete.Id))
			{
				return true;
			}

			if (CreateService<ISAPIPurchaseOrderTemplateService>().HasReferenceJobId(ds, itemToDelete.Id))
			{
				return true;
			}

			if (CreateService<ISAPIPurchaseQuoteTemplateService>().HasReferenceJobId(ds, itemToDelete.Id))
			{
				return true;
			}

			if (CreateService<ISAPISaleOrderTemplateService>().HasReferenceJobId(ds, itemToDelete.Id))
			{
				return true;
			}

			if (CreateService<ISAPISaleQuoteTemplateService>().HasReferenceJobId(ds, itemToDelete.Id))
			{
				return true;
			}

			return false;
		}

	    private bool IsJobReferencedByBankFeedRule(IDataSession ds, IJob itemToDelete)
	    {
	        return
	            CompanyFile.Application.CreateService<IBankFeedRuleService>(CompanyFile)
	                .HasReferencedToJob(itemToDelete.Id);
	    }

		/// <summary>
		/// A shorthand that creates any service for this company file. Unlike the cached
		/// properties, it creates a new service on every call.
		/// </summary>
		private T CreateService<T>()
		{
			return this.CompanyFile.Application.CreateService<T>(this.CompanyFile);
		}

		/// <summary>
		/// Order matters here. The parent's children collection is fixed first, then cached
		/// balances move between parents, then budgets and percent complete are recomputed.
		/// Template references are dropped if the job became a header, and the base update runs
		/// last.
		/// </summary>
		protected override void OnUpdateItem(IDataSession ds, IJob item)
		{            
            this.PrepareUpdateForJobParent(ds, (ISAPIJob)item);
            this.UpdateBalancesOnHeaderOrParentJobChange(ds, (ISAPIJob)item);
            this.RecalculateCachedTotalBudgetAndPercentCompleteForHierarchy(ds, item as ISAPIJob);
            this.RemoveJobFromTemplatesOnHeaderChange(ds, (ISAPIJob)item);
            base.OnUpdateItem(ds, item);
		}

		/// <summary>
		/// The new job is linked to its parent, its caches are added to the parent, and its own
		/// totals are recalculated. A job cache is then created and attached before the base
		/// insert.
		/// </summary>
		protected override void OnInsertItem(IDataSession ds, IJob item)
		{
			this.PrepareInsertForJobParent(ds, (ISAPIJob)item);
            this.AddCachesAndBudgetBalanceToJobParent(ds, (ISAPIJob)item);
            this.RecalculateTreePercentCompleted(ds, item as ISAPIJob);
            CreateAndAttachJobCache(ds, item);
			base.OnInsertItem(ds, item);
		}

		private void CreateAndAttachJobCache(IDataSession ds, IJob jobItem)
		{
			((IJobRepository)Repository).AttacheJobCacheOnInsert(ds, jobItem, (ISAPIJobCache)JobCacheService.GetNewItem());
		}

		#region JobParent
		/// <summary>
		/// On update, the job is detached from its old parent before being attached to the new one.
		/// </summary>
		private void PrepareUpdateForJobParent(IDataSession uow, ISAPIJob job)
		{
			this.RemoveJobParentReference(uow, job);
			this.AddJobParentReference(uow, job);
		}

		private void PrepareInsertForJobParent(IDataSession uow, ISAPIJob job)
		{
			this.AddJobParentReference(uow, job);    
		}

		/// <summary>
		/// Acts only when a previous parent exists and differs from the current one. In that case
		/// this job's id is removed from the old parent's children and the parent is saved.
		/// </summary>
		private void RemoveJobParentReference(IDataSession dataSession, ISAPIJob job)
		{
			if (job.TrackParentJobId.OldValue.HasValue
				&& job.TrackParentJobId.OldValue != job.TrackParentJobId.Value)
			{
				ISAPIJob oldParentJob = (ISAPIJob)GetItemById(dataSession, job.TrackParentJobId.OldValue.Value);
				oldParentJob.ChildrenTrackingCollection.Remove(job.Id);

				UpdateItem(dataSession, oldParentJob, false);
			}
		}

		/// <summary>
		/// Acts only when the job has a parent and the tracked parent value has changed; it updates
		/// that parent's children tracking collection and saves the parent.
		/// </summary>
		private void AddJobParentReference(IDataSession dataSession, ISAPIJob job)
		{
			if (job.ParentJobId.HasValue
				&& job.TrackParentJobId.Value != job.TrackParentJobId.OldValue)
			{
				ISAPIJob parentJob = (ISAPIJob)GetItemById(dataSession, job.ParentJobId.Value);
				parentJob.ChildrenTrackingCollection.Add(job.ParentJobId.Value);

				UpdateItem(dataSession, parentJob, false);
			}
		}
		#endregion

		private void RemoveJobFromTemplatesOnHeaderChange(IDataSession ds, ISAPIJob job)
		{
			// Runs only on the transition to header. A job that was already a header, or that
			// became a detail job, keeps its template references.
			if (job.IsHeader && job.TrackIsHeader.OldValue != job.TrackIsHeader.Value)
			{
				RemoveJobReferencedByTemplates(ds, job.Id);
			}
		}

		#region Caches
		private void AddCachesAndBudgetBalanceToJobParent(IDataSession dataSession, ISAPIJob job)
		{
			// The current tracked parent is used here, so on insert or move the caches go to the
			// new parent.
			if (job.TrackParentJobId.Value.HasValue)
			{
				ISAPIJob parent = (ISAPIJob)GetItemById(dataSession, job.TrackParentJobId.Value.Value);
				JobFinancialService.AddCachesToParentJob(dataSession, job, parent);
				UpdateItem(dataSession, parent, false);
			}
		}

		private void SubtractCachesAndBudgetBalanceFromJobParent(IDataSession dataSession, ISAPIJob job)
		{
			// The tracked old parent is used here, so the caches come off the parent the job is
			// leaving.
			if (job.TrackParentJobId.OldValue.HasValue)
			{
				ISAPIJob parent = (ISAPIJob)GetItemById(dataSession, job.TrackParentJobId.OldValue.Value);
				JobFinancialService.SubtractCachesFromParentJob(dataSession, job, parent);
				UpdateItem(dataSession, parent, false);
			}
		}

		private void UpdateBalancesOnHeaderOrParentJobChange(IDataSession dataSession, ISAPIJob job)
		{
			// The && binds tighter than ||. The block runs when the job has just become a header,
			// or when its parent changed.
			if (job.IsHeader && job.TrackIsHeader.OldValue != job.TrackIsHeader.Value
				|| job.TrackParentJobId.OldValue != job.TrackParentJobId.Value)
			{
				if (job.TrackParentJobId.OldValue.HasValue)
				{
					// A job that became a header has its budgets deleted, which triggers a
					// hierarchy recalculation. Otherwise its caches are subtracted from the old
					// parent.
					if (job.IsHeader && job.TrackIsHeader.OldValue != job.TrackIsHeader.Value)
					{
						DeleteJobBudgets(dataSession, job);
					}
					else
					{
						SubtractCachesAndBudgetBalanceFromJobParent(dataSession, job);
					}
				}
				// The caches are then added to the current parent, if there is one.
				AddCachesAndBudgetBalanceToJobParent(dataSession, job);
			}
		}
		#endregion
	}
}
