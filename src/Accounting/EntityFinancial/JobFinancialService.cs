/*
 * Keeps three per-job financial stores (register, cache and current balance) in step by sending
 * each change to the three job services in the same order. Each service is created on first use
 * from the company file's application and reused for the life of this object. A single posting
 * adds one amount to every store. Deleting a job removes its rows from each store, and the
 * parent-job methods roll a child job's figures into or out of its parent.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Lib.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Lib.DataAccess;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityFinancial;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.Services.Core;
using IService = VALNEVIK.Huxley.API.Services.Core.IService;
using VALNEVIK.Huxley.API.Lib.Collections;

namespace VALNEVIK.Huxley.Services.Accounting.EntityFinancial
{
	[RegisterProfiledType(typeof(ISAPIJobFinancialService), ProductCode.Unknown, ComplianceRegion.Unknown)]
	public class JobFinancialService : Service, ISAPIJobFinancialService
	{
		private ISAPIJobRegisterService _jobRegisterService;
		private ISAPIJobCacheService _jobCacheService;
		private ISAPIJobBalanceService _jobBalanceService;

		public JobFinancialService(ICompanyFile cf) : base(cf) { }

		/// <summary>
		/// Created lazily on first access and then kept in the field; the other two service
		/// properties work the same way.
		/// </summary>
		private ISAPIJobRegisterService JobRegisterService
		{
			get { return _jobRegisterService ?? (_jobRegisterService = CompanyFile.Application.CreateService<ISAPIJobRegisterService>(CompanyFile)); }
		}

		private ISAPIJobCacheService JobCacheService
		{
			get { return _jobCacheService ?? (_jobCacheService = CompanyFile.Application.CreateService<ISAPIJobCacheService>(CompanyFile)); }
		}

		private ISAPIJobBalanceService JobBalanceService
	       {

			get { return _jobBalanceService ?? (_jobBalanceService = CompanyFile.Application.CreateService<ISAPIJobBalanceService>(CompanyFile)); }

		}

		/// <summary>
		/// The same amount goes into all three stores, but only the register is split by period: a
		/// transaction in month 3 of year Y is added to the register entry for year Y, month 3.
		/// </summary>
		public void AddToCaches(IDataSession ds, IJob job, int accountId, DateTime transactionDate, decimal amount, bool is13Period)
		{
			JobRegisterService.AddToRegister(ds, job.Id, accountId, transactionDate.Year, transactionDate.Month, amount, is13Period);
			JobCacheService.AddToCache(ds, job, accountId, amount, is13Period);
			JobBalanceService.AddToCurrentBalance(ds, job, accountId, amount);
		}

		public void DeleteCachesByJob(IDataSession ds, IJob job)
		{
			// ToList copies the job's register rows before deleting them, so the deletes do not
			// change the sequence being enumerated; the balance loop below does the same.
			foreach (var register in JobRegisterService.GetItemsByJob(ds, job.Id).ToList())
			{
				JobRegisterService.DeleteItem(ds, register);
			}

			// The cache holds one item per job, so it is looked up by job id and deleted directly
			// with no loop.
			var cache = JobCacheService.GetItemByJobId(ds, job.Id);
			JobCacheService.DeleteItem(ds, cache);

			foreach (var balance in JobBalanceService.GetItemsByJobId(ds, job.Id).ToList())
			{
				JobBalanceService.DeleteItem(ds, balance);
			}
		}

		public void AddCachesToParentJob(IDataSession ds, IJob childJob, IJob parentJob)
		{
			JobRegisterService.AddRegistersToParentJob(ds, childJob, parentJob);
			JobCacheService.AddCacheToParentJob(ds, childJob, parentJob);
			JobBalanceService.AddBalancesToParentJob(ds, childJob, parentJob);
		}

		/// <summary>
		/// Mirrors AddCachesToParentJob by calling the matching subtract method on the same three
		/// services in the same order.
		/// </summary>
		public void SubtractCachesFromParentJob(IDataSession ds, IJob childJob, IJob parentJob)
		{
			JobRegisterService.SubtractRegistersFromParentJob(ds, childJob, parentJob);
			JobCacheService.SubtractCacheFromParentJob(ds, childJob, parentJob);
			JobBalanceService.SubtractBalancesFromParentJob(ds, childJob, parentJob);
		}

	}
}
