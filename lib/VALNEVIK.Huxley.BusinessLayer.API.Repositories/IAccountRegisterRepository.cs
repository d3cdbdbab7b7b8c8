using System;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IAccountRegisterRepository : IPeriodicValueRepository<ISAPIAccountRegister, AccountRegisterKey>
    {
        IDictionary<int, decimal> GetActivityAdjustmentTotal(IUnitOfWork uow, IEnumerable<int> accountIds, int yearFrom, int monthFrom, int yearTo, int monthTo);

        IDictionary<int, decimal> GetAdjustmentTotal(IUnitOfWork uow, IEnumerable<int> accountIds, int yearFrom, int monthFrom, int yearTo, int monthTo);

        void RecalculateAccountRegisterHeader(IUnitOfWork uow, DateTime asOfDate);

        bool IsAccountRegisterTotalZero(IUnitOfWork uow, int accountId);

        IEnumerable<PeriodActivity> CalculateCurrentEarningsForAccountRegisters(IUnitOfWork uow, int yearFrom, int monthFrom, int yearTo, int monthTo);

        /// <summary>Gives every account of the hierarchy a register row for every month the source account has one.</summary>
        void InsertDefaultRecordsForMissingPeriods(IUnitOfWork uow, int sourceAccountId, IAccountHierarchy targetHierarchy);

        /// <summary>Adds the month's activity to the registers of every account of the hierarchy.</summary>
        void UpdateAccountRegisters(IUnitOfWork uow, IAccountHierarchy hierarchy, IActivitySummary activity);
    }
}
