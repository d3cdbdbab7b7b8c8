/*
 * Keeps per-job totals of income, cost and expense for each account, year and month, with regular
 * and 13th-period amounts held apart, and rolls every change up the job hierarchy. AddToRegister
 * posts one amount to a job's record and then repeats it for each ancestor through ParentJobId.
 * AddRegistersToParentJob and SubtractRegistersFromParentJob copy all of one job's register rows
 * into each ancestor, negated for subtraction, through CopyJobRegisterValues. Records are read
 * with GetItemByKey and written back with Update, and account and job lookups go through
 * repositories resolved from the company file.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Huxley.Utilities;

using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;

using VALNEVIK.Huxley.BusinessLayer;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Queries.JobRegister;
using VALNEVIK.Huxley.DataAccessLayer.Data;

using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Queries.JobRegister;
using VALNEVIK.Huxley.Services.Core;

using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.ValidationFramework;


namespace VALNEVIK.Huxley.Services.Entities
{
    /// <summary>
    /// Service for the JobRegister entity.
    /// </summary>
    [RegisterProfiledType(typeof(IJobRegisterService), ProductCode.None)]
    [EndpointContract(contractType: typeof(IIntJobRegisterService))]
    public class JobRegisterService : PeriodicValueService<IJobRegister, ISAPIJobRegister, JobRegisterKey>, ISAPIJobRegisterService
    {
        /// <summary>
        /// Account-type groups that decide which register bucket an amount goes to; any type
        /// outside all three is not tracked.
        /// </summary>
        private readonly AccountType[] _costAccountTypes;
        private readonly AccountType[] _incomeAccountTypes;
        private readonly AccountType[] _expenseAccountTypes;

        /// <summary>
        /// Create a new job register service.
        /// </summary>
        /// <param name="cf">Account file.</param>
        public JobRegisterService( ICompanyFile cf )
            : base( cf )
        {
            _costAccountTypes = new[] { AccountType.Cost };
            // OtherIncome and OtherExpense share the buckets of Income and Expense, so they are
            // summed together in the register.
            _incomeAccountTypes = new[] { AccountType.Income, AccountType.OtherIncome };
            _expenseAccountTypes = new[] { AccountType.Expense, AccountType.OtherExpense };
        }

        #region IJobRegisterService Implementation

        /// <summary>
        /// Get the job registers for a job.
        /// </summary>
        /// <param name="ds">Data session.</param>
        /// <param name="jobId">Job ID.</param>
        /// <returns>Job registers.</returns>
        public IEnumerable<IJobRegister> GetItemsByJob( IDataSession ds, int jobId )
        {
            var query = new JobRegisterQuery();
            query.Add( new JobRegisterJobIdCriterion( jobId ) );
            // The repository results are cast to IJobRegister here, while GetItemsByAccount
            // returns them uncast.
            return ( (IJobRegisterRepository)Repository ).GetItems( ds, query ).Cast<IJobRegister>();
        }

        /// <summary>
        /// Get all job registers for a particular account.
        /// Will include cost accounts.
        /// Will NOT include assignment link accounts or account/value link account.
        /// </summary>
        /// <param name="ds">Data session.</param>
        /// <param name="accountId">ID of account whose register data to retrieve.</param>
        /// <returns>Job register for the specified account.</returns>
        public IEnumerable<IJobRegister> GetItemsByAccount( IDataSession ds, int accountId )
        {
            var query = new JobRegisterQuery();
            query.Add( new JobRegisterAccountIdCriterion( accountId ) );

            return ( (IJobRegisterRepository)Repository ).GetItems( ds, query );
        }

        /// <summary>
        /// Runs the same account filter as GetItemsByAccount but only asks whether any row exists,
        /// without loading the rows.
        /// </summary>
        public bool HasItemsByAccount( IDataSession ds, int accountId )
        {
            var query = new JobRegisterQuery();
            query.Add( new JobRegisterAccountIdCriterion( accountId ) );

            return ( (IJobRegisterRepository)Repository ).HasAnyItems( ds, query );
        }

        /// <summary>
        /// Add to the register, and add to our parent's register recursively.
        /// </summary>
        /// <param name="ds">Data session</param>
        /// <param name="jobId">Job</param>
        /// <param name="accountId">Account</param>
        /// <param name="year">Year</param>
        /// <param name="month">Month</param>
        /// <param name="amount">Amount to add</param>
        public void AddToRegister( IDataSession ds, int jobId, int accountId, int year, int month, decimal amount,
                                   bool is13Period )
        {
            // Look up the account, if the account is an income, expense or cost account then update the job registers.
            ISAPIAccount account = AccountRepository.GetItemById( ds, accountId );
            // An unknown account id is an error rather than a silent skip.
            if( account == null )
            {
                throw new HuxleyDataException( ExceptionCodes.RecordNotFound );
            }

            // Accounts of other types, such as balance-sheet ones, leave every register untouched,
            // and no parent is visited.
            if( !_costAccountTypes.Contains( account.AccountType ) &&
                !_incomeAccountTypes.Contains( account.AccountType ) &&
                !_expenseAccountTypes.Contains( account.AccountType ) )
            {
                // Quit if not a valid account type.
                return;
            }

            // Look up the job register record.
            var key = new JobRegisterKey( jobId, accountId, year, month );
            // The result is used without a null check, so this relies on GetItemByKey returning a
            // record for any job, account, year and month.
            var target = (ISAPIJobRegister)GetItemByKey( ds, key );

            // The three groups do not overlap, so exactly one branch runs for a tracked account.
            if( _costAccountTypes.Contains( account.AccountType ) )
            {
                // The flag picks the 13th-period bucket in place of the regular one; the two are
                // never both changed.
                if( is13Period )
                {
                    target.AddToCost13Period( amount );
                }
                else
                {
                    target.AddToCost( amount );
                }
            }
            else if( _expenseAccountTypes.Contains( account.AccountType ) )
            {
                if( is13Period )
                {
                    target.AddToExpense13Period( amount );
                }
                else
                {
                    target.AddToExpense( amount );
                }
            }
            else if( _incomeAccountTypes.Contains( account.AccountType ) )
            {
                if( is13Period )
                {
                    target.AddToIncome13Period( amount );
                }
                else
                {
                    target.AddToIncome( amount );
                }
            }

            // Update
            Update( ds, new[] { target }, true );

            // Find job and parent
            ISAPIJob job = JobRepository.GetItemById( ds, target.JobId );
            // Each ancestor receives the same amount; for example 50 posted to a job under P,
            // itself under G, adds 50 to the matching record of the job, of P and of G.
            if( job.ParentJobId.HasValue )
            {
                AddToRegister( ds, job.ParentJobId.Value, target.AccountId, target.Year, target.Month, amount, is13Period );
            }
        }

        /// <summary>
        /// Adds the values from the register to the register the parent job.
        /// </summary>
        /// <param name="ds">Data session</param>
        /// <param name="childJob">Child job</param>
        /// <param name="parentJob">Parent job.</param>
        public void AddRegistersToParentJob( IDataSession ds, IJob childJob, IJob parentJob )
        {
            // The child's rows are added to this parent's rows for the same account, year and
            // month.
            CopyJobRegisterValues( ds, childJob, parentJob, false );

            if( parentJob.ParentJobId.HasValue)
            {
                var newParentJob = JobRepository.GetItemById( ds, parentJob.ParentJobId.Value );

                // The child, not the parent, stays the source, so each ancestor gets the child's
                // amounts exactly once; copying the parent's already rolled-up totals would count
                // lower levels again.
                AddRegistersToParentJob( ds, childJob, newParentJob );
            }
        }

        public void SubtractRegistersFromParentJob( IDataSession ds, IJob childJob, IJob parentJob )
        {
            // Same walk as AddRegistersToParentJob but negated, which undoes that roll-up when the
            // child's amounts must leave its ancestors.
            CopyJobRegisterValues( ds, childJob, parentJob, true );

            if( parentJob.ParentJobId.HasValue )
            {
                var newParentJob = JobRepository.GetItemById( ds, parentJob.ParentJobId.Value );

                SubtractRegistersFromParentJob( ds, childJob, newParentJob );
            }
        }

        #endregion

        private void CopyJobRegisterValues( IDataSession ds, IJob sourceJob, IJob destJob, bool flipSign )
        {
            // Cast to the SAPI interface so the six bucket values can be read.
            var sourceJobRegisters = GetItemsByJob( ds, sourceJob.Id ).Cast<ISAPIJobRegister>();
            var itemsToUpdate = new List<IJobRegister>();
            foreach( var sourceJobRegister in sourceJobRegisters )
            {
                // The destination key keeps the source row's account and period and swaps in the
                // destination job.
                var key = new JobRegisterKey( destJob.Id, sourceJobRegister.AccountId, sourceJobRegister.Year, sourceJobRegister.Month );
                var destJobRegister = (ISAPIJobRegister)GetItemByKey( ds, key );

                // With flipSign an income of 100 on the source adds -100 to the destination, which
                // reverses an earlier copy.
                decimal signMultipler = flipSign ? -1.0M : 1.0M;

                // All six buckets are copied, regular and 13th-period, whatever the account type.
                destJobRegister.AddToIncome( sourceJobRegister.Income * signMultipler );
                destJobRegister.AddToCost( sourceJobRegister.Cost * signMultipler );
                destJobRegister.AddToExpense( sourceJobRegister.Expense * signMultipler );

                destJobRegister.AddToIncome13Period( sourceJobRegister.Income13Period * signMultipler );
                destJobRegister.AddToCost13Period( sourceJobRegister.Cost13Period * signMultipler );
                destJobRegister.AddToExpense13Period( sourceJobRegister.Expense13Period * signMultipler );

                itemsToUpdate.Add( destJobRegister );
            }

            // All destination rows are saved in a single Update call after the loop; a job with no
            // register rows produces an empty list.
            Update( ds, itemsToUpdate, true );
        }

        /// <summary>
        /// Resolved from the repository factory on each access rather than held in a field.
        /// </summary>
        private IAccountRepository AccountRepository
        {
            get { return (IAccountRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIAccount>(); }
        }

        private IJobRepository JobRepository
        {
            get { return (IJobRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIJob>(); }
        }
    }
}
