using VALNEVIK.Huxley.API.Services.Entities;
using System.Linq.Expressions;
using System;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class CardRegisterRepository : PeriodicValueRepositoryBase<CardRegister, ISAPICardRegister, CardRegisterKey>, ICardRegisterRepository
    {
        protected override Expression<Func<CardRegister, bool>> KeyFilter(CardRegisterKey key)
        {
            return e => e.CardId == key.CardId && e.Year == key.Year && e.Month == key.Month;
        }

    }
}
