using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IAccountRegisterRepository : IPeriodicValueRepository<ISAPIAccountRegister, AccountRegisterKey>
    {
        /// <summary>Gives every account of the hierarchy a register row for every month the source account has one.</summary>
        void InsertDefaultRecordsForMissingPeriods(IUnitOfWork uow, int sourceAccountId, IAccountHierarchy targetHierarchy);

        /// <summary>Adds the month's activity to the registers of every account of the hierarchy.</summary>
        void UpdateAccountRegisters(IUnitOfWork uow, IAccountHierarchy hierarchy, IActivitySummary activity);
    }
}
