using VALNEVIK.Huxley.API.Services.Entities;
using System.Linq.Expressions;
using System;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class AccountRegisterRepository : PeriodicValueRepositoryBase<AccountRegister, ISAPIAccountRegister, AccountRegisterKey>, IAccountRegisterRepository
    {
        protected override Expression<Func<AccountRegister, bool>> KeyFilter(AccountRegisterKey key)
        {
            return e => e.AccountId == key.AccountId && e.Year == key.Year && e.Month == key.Month;
        }

    }
}
