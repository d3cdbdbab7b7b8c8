/*
 * Reads card registers, which are periodic values keyed by card, year and month. Reads can be for
 * one card or for a batch of keys, and the batch read opens its own unit of work. KeyFilter
 * supplies the base class with the expression that matches one key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class CardRegisterRepository : PeriodicValueRepositoryBase<CardRegister, ISAPICardRegister, CardRegisterKey>, ICardRegisterRepository
    {
        protected override Expression<Func<CardRegister, bool>> KeyFilter(CardRegisterKey key)
        {
            // A register matches a key only when all three parts agree.
            return e => e.CardId == key.CardId && e.Year == key.Year && e.Month == key.Month;
        }

        public IEnumerable<ISAPICardRegister> GetItemByCardId(IUnitOfWork uow, int cardId)
        {
            return Table(uow).Where(r => r.CardId == cardId).ToList();
        }

        /// <summary>
        /// Reads the registers of the keys' cards in one query and keeps those of the keys.
        /// </summary>
        public IEnumerable<ICardRegister> TryGetItemsBulk(ICompanyFile companyFile, IList<CardRegisterKey> keys)
        {
            // Membership tests rely on CardRegisterKey equality, and duplicate keys collapse.
            var wanted = new HashSet<CardRegisterKey>(keys);
            // For example, keys for card 5 in two months and card 8 in one month give card ids 5
            // and 8, so one query covers all three keys.
            var cardIds = keys.Select(k => k.CardId).Distinct().ToList();
            using (var uow = ((VALNEVIK.Huxley.Services.API.Core.ISAPICompanyFile)companyFile).GetNewUnitOfWork(true))
            {
                // The database narrows by card, then GetKey picks the exact keys in memory. ToList
                // runs before the unit of work is disposed, and keys with no register are simply
                // absent.
                return Table(uow).Where(r => cardIds.Contains(r.CardId)).AsEnumerable()
                    .Where(r => wanted.Contains(r.GetKey())).Cast<ICardRegister>().ToList();
            }
        }
    }
}
