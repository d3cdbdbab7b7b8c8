/*
 * Manages job budget records, each tied to one job and one account, and keeps the owning job's
 * cached total budget in step with every insert, update and delete. Public lookups authorize, open
 * a read unit of work and hand off to overloads that take an existing session and forward to the
 * job budget repository. The insert, update and delete hooks work out how much the budget changed
 * and pass that amount to UpdateJobCachedTotalBudget. That method flips the sign for expense-type
 * accounts and then increments the job's total through a job service that is created on first use
 * and reused.
 */
using System.Collections.Generic;
using System.Linq;

using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.API.Core;

using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;

using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;

namespace VALNEVIK.Huxley.Services.Entities
{
    [RegisterProfiledType(typeof(IJobBudgetService), ProductCode.All, ComplianceRegion.All)]
    [EndpointContract(typeof(IIntJobBudgetService))]
    public class JobBudgetService : BusinessObjectService<IJobBudget, ISAPIJobBudget>, ISAPIJobBudgetService
    {
        private ISAPIJobService _jobServiceInstance;

        public JobBudgetService(ICompanyFile cf)
            : base(cf)
        { }

        /// <summary>
        /// Builds an unsaved budget from the base service's new item and stamps it with the given
        /// job and account ids; nothing is stored until it is inserted.
        /// </summary>
        public IJobBudget GetNewJobBudget(int jobId, int accountId)
        {
            this.Authorize();
            IJobBudget item = this.GetNewItem();
            item.JobId = jobId;
            item.AccountId = accountId;
            return item;
        }

        public IJobBudget GetJobBudgetByJobAndAccountId(int jobId, int accountId)
        {
            this.Authorize();
            using (var dataSession = CompanyFile.GetNewUnitOfWork(true))
            {
                return this.GetJobBudgetByJobAndAccountId(dataSession, jobId, accountId);
            }
        }

        public IEnumerable<IJobBudget> GetJobBudgetsByJobId(int jobId)
        {
            this.Authorize();
            using (var dataSession = CompanyFile.GetNewUnitOfWork(true))
            {
                // ToList runs the query inside the using block, so the returned list can still be
                // enumerated after the session is disposed.
                return this.GetJobBudgetsByJobId(dataSession, jobId).Cast<IJobBudget>().ToList();
            }
        }

        public IEnumerable<ISAPIJobBudget> GetJobBudgetsByJobId(IDataSession dataSession, int jobId)
        {
            return JobBudgetRepository.GetJobBudgetsByJobId((IUnitOfWork)dataSession, jobId);
        }

        public ISAPIJobBudget GetJobBudgetByJobAndAccountId(IDataSession dataSession, int jobId, int accountId)
        {
            return JobBudgetRepository.GetJobBudgetByJobAndAccountId((IUnitOfWork)dataSession, jobId, accountId);
        }

        public bool HasJobBudgetByAccountId(IDataSession dataSession, int accountId)
        {
            return JobBudgetRepository.HasJobBudgetByAccountId((IUnitOfWork)dataSession, accountId);
        }

        /// <summary>
        /// Reinterprets the base class repository as the job budget repository; the cast fails if
        /// the base supplies a different repository type.
        /// </summary>
        private IJobBudgetRepository JobBudgetRepository
        {
            get { return (IJobBudgetRepository)Repository; }
        }

        protected override void OnInsertItem(IDataSession ds, IJobBudget item)
        {
            base.OnInsertItem(ds, item);
            var jobBudget = (ISAPIJobBudget) item;
            // Only the difference between the current budget and the value first loaded moves the
            // job total. For example, a first-loaded value of 0 and a budget of 500 add 500 before
            // the sign step.
            this.UpdateJobCachedTotalBudget(ds, jobBudget, jobBudget.Budget.Value - jobBudget.FirstLoadedBudget.Value);
        }

        protected override void OnUpdateItem(IDataSession ds, IJobBudget item)
        {
            base.OnUpdateItem(ds, item);
            var jobBudget = (ISAPIJobBudget)item;
            // Same delta rule as insert. A budget first loaded as 500 and saved as 800 adds 300,
            // and an unchanged budget still calls through with 0.
            this.UpdateJobCachedTotalBudget(ds, jobBudget, jobBudget.Budget.Value - jobBudget.FirstLoadedBudget.Value);
        }

        protected override void OnBeforeItemDelete(IDataSession ds, IJobBudget itemToDelete)
        {
            base.OnBeforeItemDelete(ds, itemToDelete);
            var jobBudget = (ISAPIJobBudget)itemToDelete;
            //setting budget value before cached totals are pushed down to zero due to deleting an entity
            if (jobBudget.Budget.Value != 0)
            {
                // Keeps the full amount before zeroing so the job total drops by all of it. For
                // example, a budget of 250 is sent as -250 before the account sign is applied.
                var originalBudget = jobBudget.Budget.Value;
                jobBudget.Budget.Value = 0;
                UpdateJobCachedTotalBudget(ds, jobBudget, -originalBudget);
            }
        }

        /// <summary>
        /// The budget argument is a signed change, not a total. The account lookup uses its own
        /// summary session, while the increment runs on the caller's session ds so it joins the
        /// caller's work.
        /// </summary>
        private void UpdateJobCachedTotalBudget(IDataSession ds, IJobBudget jobBudget, decimal budget)
        {
            // The multiplier stays 1 when the account is not found or is not an Expense,
            // CostOfGoodsSold or Other account.
            int expense = 1;

            using (var dataSession = CompanyFile.GetSummaryDataSession(true))
            {
                var account = CompanyFile.Application.CreateService<ISAPIAccountService>(CompanyFile).GetItemById(dataSession, jobBudget.AccountId);
                if (account != null)
                {
                    if (account.AccountType == AccountType.Expense || account.AccountType == AccountType.CostOfGoodsSold || account.AccountType == AccountType.Other)
                    {
                        //For expense account we want the sign to be negative in Job cached totals. Revenue is retrived by user in negative e.g. -900
                        expense = -1;
                    }
                }
            }

            // For example, a change of 300 on an Expense account increments the job by -300, and
            // on any other account type by 300.
            JobServiceInstance.IncrementJobBudget(ds, jobBudget.JobId, budget * expense);
        }

        /// <summary>
        /// Creates the job service on first access and caches it in the field, so later budget
        /// changes on this instance reuse it.
        /// </summary>
        private ISAPIJobService JobServiceInstance
        {
            get { return this._jobServiceInstance ?? (this._jobServiceInstance = (ISAPIJobService)CompanyFile.Application.CreateService<IJobService>(CompanyFile)); }
        }

        /// <summary>
        /// Validation rules come from the validation service's interface rules for the given type
        /// rather than from the base class.
        /// </summary>
        public override IEnumerable<IBusinessRuleDescriptor> GetValidationRules(System.Type t)
        {
            return
                ((ISAPIValidationService)CompanyFile.Application.CreateService<IValidationService>(CompanyFile)).
                    GetInterfaceValidationRules(t);
        }
    }
}
