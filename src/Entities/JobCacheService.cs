using VALNEVIK.Huxley.API;
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Caching;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Queries.Job;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Caching;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Queries.Job;
using VALNEVIK.Huxley.Services.Core;

namespace VALNEVIK.Huxley.Services.Entities
{
    /// <summary>
    /// A service class for accessing and manipulating the <see cref="IJobCache"/> entity.
    /// </summary>
    [RegisterProfiledType(typeof(IJobCacheService), ProductCode.Undefined, ComplianceRegion.AllRegion)]
    [EndpointContract(typeof(IIntJobCacheService))]
    public partial class JobCacheService : BusinessObjectService<IJobCache, ISAPIJobCache>, ISAPIJobCacheService, IJobCacheService
    {
        /// <summary>
        /// These three sets decide which cache total an account feeds. An account type in none of
        /// them changes no cache.
        /// </summary>
        private readonly AccountType[] _costAccountTypes = new[]{ AccountType.DirectCost };
        private readonly AccountType[] _incomeAccountTypes = new[]{ AccountType.Revenue, AccountType.OtherRevenue };
        private readonly AccountType[] _expenseAccountTypes = new[]{ AccountType.TimeBilling, AccountType.Expense };
        
        /// <summary>
        /// Constructs a new instance of the JobCacheService class.
        /// </summary>
        /// <param name="cf">The context that this service is running in.</param>
        public JobCacheService(ICompanyFile cf)
            : base(cf)
        {
        }

        /// <summary>
        /// Retrieves the job cache for a specified job id and returns it.
        /// </summary>
        public IJobCache GetItemByJobId(int jobId)
        {
            using (var uow = CompanyFile.GetNewUnitOfWork())
            {
                return GetItemByJobId(uow, jobId);
            }
        }

        /// <summary>
        /// Updates income, expense or cost cache for a Job passed in.
        /// 
        /// Does not save to database
        /// </summary>
        /// <param name="ds"> Transactional datasource</param>
        /// <param name="job"> Job used to update the corresponding cache</param>
        /// <param name="accountId"> Used to get the account type to determine which cache to update</param>
        /// <param name="amount">The amount of currency to be added to the account type</param>
        /// <param name="is13Period">If is13Period is true only the 13Period cache is updated</param>
        public void AddToCache(IDataSession ds, IJob job, int accountId, decimal amount, bool is13Period)
        {
            var account = AccountRepository.GetItemById(ds, accountId);
            if (account == null)
            {
                throw new HuxleyDataException(ExceptionCodes.UnableToFindAccount);
            }

            // The checks run in the order cost, then expense, then income, and the first match
            // returns. An account type listed in two sets would only update the first.
            if (_costAccountTypes.Contains(account.AccountType))
            {
                AddToCost(ds, job, amount, is13Period);
                return;
            }

            if (_expenseAccountTypes.Contains(account.AccountType))
            {
                AddToExpense(ds, job, amount, is13Period);
                return;
            }

            if (_incomeAccountTypes.Contains(account.AccountType))
            {
                AddToIncome(ds, job, amount, is13Period);
            }
        }

        /// <summary>
        /// Updates income cache for a Job passed in as well as parent jobs income cache. Updates 13period income filed if is13Period == true. 
        /// 
        /// Does not save to database
        /// </summary>
        /// <param name="ds">Transactional datasource</param>
        /// <param name="job">Job used to update the corresponding cache</param>
        /// <param name="amount">The amount of currency to be added to the account type</param>s
        /// <param name="is13Period">If is13Period is true only the 13Period cache is updated</param>
        public void AddToIncome(IDataSession ds, IJob job, decimal amount, bool is13Period)
        {
            // The method passes itself as the callback, so AddTo climbs the parent chain by
            // calling back into the same income path for each ancestor.
            AddTo(ds, job, amount, is13Period, 
                    (t, a) => t.AddToIncome(a),
                    (t, a) => t.AddToIncome13Period(a),
                    AddToIncome);
        }

        /// <summary>
        /// Updates Expense cache for a Job passed in as well as parent jobs Expense cache. Updates 13period Expense filed if is13Period == true. 
        /// 
        /// Does not save to database
        /// </summary>
        /// <param name="ds">Transactional datasource</param>
        /// <param name="job">Job used to update the corresponding cache</param>
        /// <param name="amount">The amount of currency to be added to the account type</param>s
        /// <param name="is13Period">If is13Period is true only the 13Period cache is updated</param>
        public void AddToExpense(IDataSession ds, IJob job, decimal amount, bool is13Period)
        {
            AddTo(ds, job, amount, is13Period,
                    (t, a) => t.AddToExpense(a),
                    (t, a) => t.AddToExpense13Period(a),
                    AddToExpense);
        }

        /// <summary>
        /// Updates cost cache for a Job passed in as well as parent jobs cost cache. Updates 13period cost filed if is13Period == true. 
        /// 
        /// Does not save to database
        /// </summary>
        /// <param name="ds">Transactional datasource</param>
        /// <param name="job">Job used to update the corresponding cache</param>
        /// <param name="amount">The amount of currency to be added to the account type</param>s
        /// <param name="is13Period">If is13Period is true only the 13Period cache is updated</param>
        public void AddToCost(IDataSession ds, IJob job, decimal amount, bool is13Period)
        {
            AddTo(ds, job, amount, is13Period,
                    (t, a) => t.AddToCost(a),
                    (t, a) => t.AddToCost13Period(a),
                    AddToCost);
        }

        /// <summary>
        /// Adds the values in the job cache to a parent job. This is used when subjobs are updated.
        /// </summary>
        /// <param name="ds">The data session to use for the updates</param>
        /// <param name="childJob">The source job to copy from</param>
        /// <param name="parentJob">The parent job to copy to. This job may have a parent that will also be updated</param>
        public void AddCacheToParentJob(IDataSession ds, IJob childJob, IJob parentJob)
        {
            // A new child job has no stored cache yet, so there is nothing to roll up to its
            // parents.
            if (childJob.IsNew) return;
            CopyJobCacheValues(ds, childJob, parentJob);

            if (parentJob.ParentJobId.HasValue)
            {
                var job = JobRepository.GetItemById(ds, parentJob.ParentJobId.Value);
                // The original child is passed up again, so every ancestor receives the child's
                // cache values, not its own parent's.
                AddCacheToParentJob(ds, childJob, job);
            }
        }

        /// <summary>
        /// Subtracts the values in the job cache to a parent job. This is used when subjobs are updated by having a 
        /// different parent job.
        /// </summary>
        /// <param name="ds">The data session to use for the updates</param>
        /// <param name="childJob">The source job to copy from</param>
        /// <param name="parentJob">The parent job to copy to. This job may have a parent that will also be updated</param>
        public void SubtractCacheFromParentJob(IDataSession ds, IJob childJob, IJob parentJob)
        {
            if (childJob.IsNew) return;
            // Used when a sub-job changes parent: the child's totals are removed from each old
            // ancestor. The caller then adds them to the new chain.
            CopyJobCacheValues(ds, childJob, parentJob, true);

            if (parentJob.ParentJobId.HasValue)
            {
                var job = JobRepository.GetItemById(ds, parentJob.ParentJobId.Value);
                SubtractCacheFromParentJob(ds, childJob, job);
            }
        }

        private IJobRepository JobRepository => (IJobRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIJob>();
        
        protected IAccountRepository AccountRepository => (IAccountRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIAccount>();

        private void AddTo(IDataSession ds, IJob job, decimal amount, bool is13Period,
            Action<ISAPIJobCache, decimal> addTo, Action<ISAPIJobCache, decimal> addTo13Period, Action<IDataSession, IJob, decimal, bool> callCaller)
        {
            var jobCache = GetItemByJobId(ds, job.Id);

            // Only one field is updated per call. The 13-period and regular totals are kept
            // separately and never both change from a single posting.
            if (is13Period)
            {
                addTo13Period(jobCache, amount);
            }
            else
            {
                addTo(jobCache, amount);
            }
            // Each level is updated without validation before moving to the parent, so all levels
            // share the same data session and are saved together by the caller.
            UpdateItemWithNoValidation(ds, jobCache);

            if (job.ParentJobId.HasValue)
            {
                var parentJob = JobRepository.GetItemById(ds, job.ParentJobId.Value);
                // The callback is the public AddToIncome, AddToExpense or AddToCost, so the parent
                // goes through the same path and its own parent is reached in turn.
                callCaller(ds, parentJob, amount, is13Period);
            }
        }

        private void CopyJobCacheValues(IDataSession ds, IJob sourceJob, IJob destJob, bool flipSign = false)
        {
            var sourceCache = GetItemByJobId(ds, sourceJob.Id);
            var destCache = GetItemByJobId(ds, destJob.Id);
            // All six totals, regular and 13-period, move together. Example: a child with Income
            // 500 and a flip gives the parent -500 in income.
            var flip = flipSign ? -1 : 1;
            destCache.AddToIncome(sourceCache.Income * flip);
            destCache.AddToCost(sourceCache.Cost * flip);
            destCache.AddToExpense(sourceCache.Expense * flip);
            destCache.AddToIncome13Period(sourceCache.Income13Period * flip);
            destCache.AddToCost13Period(sourceCache.Cost13Period * flip);
            destCache.AddToExpense13Period(sourceCache.Expense13Period * flip);
            // Unlike the increment path, this save passes false.
            UpdateItem(ds, destCache, false);
        }
    }
}
