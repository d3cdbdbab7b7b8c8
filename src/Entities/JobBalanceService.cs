using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Queries.JobBalance;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Queries.JobBalance;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.Entities
{
    /// <summary>
    /// A service class for accessing and manipulating the <see cref="IJobBalance"/> entity.
    /// </summary>
    [RegisterProfiledType(typeof(IJobBalanceService), ProductCode.Undefined, ComplianceRegion.AllRegion)]
    [EndpointContract(typeof(IIntJobBalanceService))]
    public partial class JobBalanceService : PeriodicValueService<IJobBalance, ISAPIJobBalance, JobBalanceKey>, ISAPIJobBalanceService, IJobBalanceService
    {
        /// <summary>
        /// Account types whose balances are tracked per job; accounts of any other type are
        /// silently skipped by the opening and current balance setters. No assignment is shown
        /// here, so a null array would make IsAccountSupported throw.
        /// </summary>
        private readonly AccountType[] _supportedAccountTypes;

        /// <summary>
        /// Find all job balances that are assocated with the provided JobId.
        /// </summary>
        /// <param name="jobId"></param>
        /// <returns></returns>
        public IEnumerable<IJobBalance> GetItemsByJobId(int jobId)
        {
            var items = new List<IJobBalance>();
            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                items.AddRange(GetItemsByJobId(uow, jobId));
            }
            return items;
        }

        /// <summary>
        /// Find all job balances that are assocated with the provided JobId.
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="jobId"></param>
        /// <returns></returns>
        public IEnumerable<IJobBalance> GetItemsByJobId(IDataSession ds, int jobId)
        {
            var query = new JobBalanceQuery
            {
                new JobBalanceJobIdCriterion(jobId)
            };

            return JobBalanceRepository.GetItems(ds, query).Cast<IJobBalance>();
        }

        /// <summary>
        /// Find all job balances that are associated with the provided AccountId.
        /// </summary>
        /// <param name="accountId"></param>
        /// <returns></returns>
        public IEnumerable<IJobBalance> GetItemsByAccountId(int accountId)
        {
            var items = new List<IJobBalance>();
            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                items.AddRange(GetItemsByAccountId(uow, accountId));
            }
            return items;
        }

        /// <summary>
        /// Find all job balances that are associated with the provided AccountId.
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="accountId"></param>
        /// <returns></returns>
        public IEnumerable<IJobBalance> GetItemsByAccountId(IDataSession ds, int accountId)
        {
            var query = new JobBalanceQuery
            {
                new JobBalanceAccountIdCriterion(accountId)
            };

            return JobBalanceRepository.GetItems(ds, query).Cast<IJobBalance>();
        }

        /// <summary>
        /// Save Job with changes made to Job Balances in a single transaction so all changes applied or rolled back together.
        /// 
        /// If account type is not supported then no changes are applied.
        /// </summary>
        /// <param name="job"></param>
        /// <param name="accountId"></param>
        /// <param name="openingBalance"></param>
        public void SetOpeningBalanceAndUpdateChanges(IJob job, int accountId, decimal openingBalance)
        {
            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                SetOpeningBalanceAndUpdateChanges(uow, job, accountId, openingBalance);
                uow.SubmitChanges();
            }
        }

        /// <summary>
        /// Sets the opening balance and updates balance of parents
        /// 
        /// Does not save to database.
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="job"></param>
        /// <param name="accountId"></param>
        /// <param name="amount"></param>
        /// <exception cref="NotSupportedException"></exception>
        public void SetOpeningBalanceAndUpdateChanges(IDataSession ds, IJob job, int accountId, decimal amount)
        {
            if (!IsAccountSupported(ds, accountId))
            {
                return;
            }

            var jobBalance = (ISAPIJobBalance)GetItemByKey(ds, new JobBalanceKey(job.Id, accountId));

            // Only the difference from the stored opening balance is applied, so parent rollups
            // stay consistent. Example: stored 100, new 250, so 150 is added here and to every
            // ancestor header.
            var balanceChange = amount - jobBalance.OpeningBalance;

            // Both actions receive the same delta, so the current balance moves together with the
            // opening balance. The list is replayed unchanged at every level of the parent chain.
            var processBalance = new List<Action<ISAPIJobBalance, decimal>>
            {
                (jb, a) => jb.OpeningBalance += a,
                (jb, a) => jb.AddToCurrentBalance(a)
            };

            // The starting job must be a non-header; ProcessJobBalance checks ancestors with the
            // opposite rule.
            ProcessJobBalance(ds, job, accountId, balanceChange, j => !j.IsHeader, processBalance);
        }

        /// <summary>
        /// Add to the current balance of a Job and update any parent balance values.
        ///
        /// if account type is not supported then do not update.
        /// 
        /// Does not save to database.
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="job"></param>
        /// <param name="accountId"></param>
        /// <param name="amount"></param>
        /// <exception cref="NotSupportedException"></exception>
        public void AddToCurrentBalance(IDataSession ds, IJob job, int accountId, decimal amount)
        {
            if (!IsAccountSupported(ds, accountId)) { return; }
            var processBalance = new List<Action<ISAPIJobBalance, decimal>>
            {
                (jb, a) => jb.AddToCurrentBalance(a)
            };

            // A positive amount raises the balance of this job and of each ancestor by the same
            // figure; a negative amount lowers them.
            ProcessJobBalance(ds, job, accountId, amount, j => !j.IsHeader, processBalance);
        }

        /// <summary>
        /// Add to the current and opening balance of a Job by adding the balance from a supplied job.
        /// 
        /// Does not save to database.
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="childJob">The job to get the balance values from to apply to the parent</param>
        /// <param name="parentJob">The job we are rolling balances up to</param>
        public void AddBalancesToParentJob(IDataSession ds, IJob childJob, IJob parentJob)
        {
            // The child's full balances are added at every ancestor level, not only the direct
            // parent, because each header holds the total of everything beneath it.
            CopyJobBalanceValues(ds, childJob, parentJob);

            if (parentJob.ParentJobId.HasValue)
            {
                var job = JobRepository.GetItemById(ds, parentJob.ParentJobId.Value);
                // Recursion passes the original child, not the parent, so the same child amounts
                // are applied all the way up. The walk stops at a job with no ParentJobId.
                AddBalancesToParentJob(ds, childJob, job);
            }
        }

        /// <summary>
        /// Subtract from the current and opening balance of a Job by subtracting the balance from a supplied job.
        /// 
        /// Does not save to database.
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="childJob">The job to get the balance values from to apply to the parent</param>
        /// <param name="parentJob">The job we are rolling balances up to</param>
        public void SubtractBalancesFromParentJob(IDataSession ds, IJob childJob, IJob parentJob)
        {
            // Subtracting removes the child's amounts from the old chain, so a move must pair this
            // call with AddBalancesToParentJob on the new chain. If only one is called, the totals
            // are left off.
            CopyJobBalanceValues(ds, childJob, parentJob, true);

            if (parentJob.ParentJobId.HasValue)
            {
                var job = JobRepository.GetItemById(ds, parentJob.ParentJobId.Value);
                SubtractBalancesFromParentJob(ds, childJob, job);
            }
        }

        private IJobRepository JobRepository => (IJobRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIJob>();

        private IAccountRepository AccountRepository => (IAccountRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIAccount>();

        /// <summary>
        /// Every account balance of the source job is added to the destination's balance for the
        /// same account, or subtracted when flipSign is true. Example: source current balance 40
        /// with flipSign gives destination -40.
        /// </summary>
        private void CopyJobBalanceValues(IDataSession ds, IJob sourceJob, IJob destJob, bool flipSign = false)
        {
            var sourceBalances = GetItemsByJobId(ds, sourceJob.Id).Cast<ISAPIJobBalance>();
            var items = new List<IJobBalance>();
            foreach (var sourceBalance in sourceBalances)
            {
                var key = new JobBalanceKey(destJob.Id, sourceBalance.AccountId);
                var destBalance = (ISAPIJobBalance)GetItemByKey(ds, key);

                var flip = flipSign ? -1 : 1;

                destBalance.AddToCurrentBalance(sourceBalance.CurrentBalance * flip);
                destBalance.OpeningBalance += sourceBalance.OpeningBalance * flip;

                items.Add(destBalance);
            }

            // The destination balances are saved in one Update call after the loop. If the source
            // has no balances, an empty list is passed.
            Update(ds, items, true);
        }

        private void ProcessJobBalance(IDataSession ds, IJob job, int accountId, decimal amount, Func<IJob, bool> isJobTypeSupported, IEnumerable<Action<ISAPIJobBalance, decimal>> processBalance)
        {
            // The first call passes a non-header test and recursive calls pass a header test, so
            // the leaf must not be a header and every ancestor must be one. A break in the chain
            // throws and leaves the changes made so far unsaved in the session.
            if (!isJobTypeSupported(job)){
                throw new NotSupportedException("Setting Balance on current Job type is not supported.");
            }

            var jobBalance = (ISAPIJobBalance)GetItemByKey(ds, new JobBalanceKey(job.Id, accountId));

            processBalance.ForEach(t => t(jobBalance, amount));
            // Validation is skipped, presumably because intermediate balances may not pass checks
            // that apply to the final state.
            UpdateItemWithNoValidation(ds, jobBalance);

            if (job.ParentJobId.HasValue)
            {
                var parent = JobRepository.GetItemById(ds, job.ParentJobId.Value);
                ProcessJobBalance(ds, parent, accountId, amount, j => j.IsHeader, processBalance);
            }
        }

        private bool IsAccountSupported(IDataSession ds, int accountId)
        {
            var account = AccountRepository.GetItemById(ds, accountId);
            if (account == null)
            {
                throw new HuxleyDataException(ExceptionCodes.UnableToFindAccount);
            }

            // A missing account throws, whereas an account of an unsupported type only returns
            // false.
            return _supportedAccountTypes.Contains(account.AccountType);
        }

        /// <summary>
        /// Does job balances with a given accountid exist
        /// </summary>
        /// <param name="dataSession"></param>
        /// <param name="accountId"></param>
        /// <returns></returns>
        public bool HasJobBalanceByAccountId(IDataSession dataSession, int accountId)
        {
            return JobBalanceRepository.HasJobBalanceByAccountId(dataSession, accountId);
        }

        private IJobBalanceRepository JobBalanceRepository => (IJobBalanceRepository)this.Repository;
    }
}
