using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IAccountBudgetRepository : IPeriodicValueRepository<ISAPIAccountBudget, AccountBudgetKey>
    {
        IEnumerable<ISAPIAccountBudget> GetProfitAndLossBudgets(IUnitOfWork uow, int yearFrom, int monthFrom, int yearTo, int monthTo);

        IEnumerable<ISAPIAccountBudget> GetBalanceSheetBudgets(IUnitOfWork uow, int yearFrom, int monthFrom, int yearTo, int monthTo);

        /// <summary>Gives the target account a budget row for every year the source account has one.</summary>
        void InsertDefaultRecordsForMissingPeriods(IUnitOfWork uow, int sourceAccountId, int targetAccountId);

        /// <summary>Adds the budget amount to the account's budget of that month.</summary>
        void UpdateAccountBudgets(IUnitOfWork uow, int accountId, IBudgetSummary budget);
    }
}
