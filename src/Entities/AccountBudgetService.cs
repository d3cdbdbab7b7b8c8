/*
 * Reads account budgets by date range, by account, or by whether a matching budget exists. The
 * repository is the base class's Repository cast to IAccountBudgetRepository. The date-range reads
 * open their own unit of work, switch its caching off, and materialize the results before it is
 * disposed. The account lookups build an AccountBudgetQuery with one criterion and run it on the
 * caller's session. Validation rules come from a freshly created validation service instead of the
 * base implementation.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Queries.AccountBudget;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.Rules.PeriodicValue.Entities.AccountBudget;

#endregion

namespace VALNEVIK.Huxley.Services.Entities
{
    [RegisterProfiledType(typeof (IAccountBudgetService))]
    [EndpointContract(typeof (IIntAccountBudgetService))]
    public class AccountBudgetService :
        PeriodicValueService<IAccountBudget, ISAPIAccountBudget, AccountBudgetKey>,
        ISAPIAccountBudgetService
    {
        public AccountBudgetService(ICompanyFile cf) : base(cf)
        {
        }

        public IEnumerable<IAccountBudget> GetAllProfitAndLossItemsByDateRange(int yearFrom, int monthFrom, int yearTo,
            int monthTo)
        {
            // Casts the inherited repository; a repository of any other type throws here.
            var accountBudgetRepository = (IAccountBudgetRepository) Repository;
            // The unit of work is opened with true here, whereas the balance lookups pass false.
            // The cast that follows requires it to implement ICacheableContext.
            using (var unitOfWork = CompanyFile.GetNewUnitOfWork(true))
            {
                ((ICacheableContext) unitOfWork).CachingEnabled = false;
                // ToList runs the query inside the using block, so every row is read before the
                // unit of work is disposed.
                return accountBudgetRepository
                    .GetProfitAndLossBudgets(unitOfWork, yearFrom, monthFrom, yearTo, monthTo).ToList();
            }
        }

        public IEnumerable<IAccountBudget> GetAllBalanceSheetItemsByDateRange(int yearFrom, int monthFrom, int yearTo,
            int monthTo)
        {
            var accountBudgetRepository = (IAccountBudgetRepository) Repository;
            using (var unitOfWork = CompanyFile.GetNewUnitOfWork(true))
            {
                ((ICacheableContext) unitOfWork).CachingEnabled = false;
                return accountBudgetRepository
                    .GetBalanceSheetBudgets(unitOfWork, yearFrom, monthFrom, yearTo, monthTo).ToList();
            }
        }

        /// <summary>
        /// Returns what the repository yields for a query with a single account-id criterion. The
        /// caller owns the session, which must be an IUnitOfWork.
        /// </summary>
        public IEnumerable<IAccountBudget> GetItemsByAccountId(IDataSession ds, int accountId)
        {
            var accountBudgetQuery = new AccountBudgetQuery();
            accountBudgetQuery.Add(new AccountBudgetAccountIdCriterion(accountId));

            return ((IAccountBudgetRepository) Repository).GetItems((IUnitOfWork) ds, accountBudgetQuery);
        }

        /// <summary>
        /// True when at least one budget row matches AccountBudgetZeroAccountBudgetCriterion for
        /// this account. HasAnyItems answers existence only, so no rows are loaded.
        /// </summary>
        public bool HasNonZeroBudget(IDataSession ds, int accountId)
        {
            var accountBudgetQuery = new AccountBudgetQuery();
            accountBudgetQuery.Add(new AccountBudgetZeroAccountBudgetCriterion(accountId));

            return ((IAccountBudgetRepository) Repository).HasAnyItems((IUnitOfWork) ds, accountBudgetQuery);
        }

        /// <summary>
        /// Creates a validation service for this company file on each call. It returns the rules
        /// declared for the interface type t.
        /// </summary>
        public override IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t)
        {
            return ((ISAPIValidationService) CompanyFile.Application.CreateService<IValidationService>(CompanyFile))
                .GetInterfaceValidationRules(t);
        }

        /// <summary>
        /// Uses a summary data session rather than a unit of work, and disposes it once the check
        /// returns.
        /// </summary>
        public bool HasNonZeroBudget(int accountId)
        {
            using (var unitOfWork = CompanyFile.GetSummaryDataSession(false))
                return HasNonZeroBudget(unitOfWork, accountId);
        }
    }
}
