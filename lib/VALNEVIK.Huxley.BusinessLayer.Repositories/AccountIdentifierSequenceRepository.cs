/*
 * Hands out a new, unsaved sequence number object, and loads an account's identifier sequence
 * together with its sequence number.
 */
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class AccountIdentifierSequenceRepository : RepositoryBase<AccountIdentifierSequence, ISAPIAccountIdentifierSequence>, IAccountIdentifierSequenceRepository
    {
        public ISAPISequenceNumber GetNewSequenceNumber()
        {
            // It is not added to any table; nothing is stored here.
            return new SequenceNumber();
        }

        public ISAPIAccountIdentifierSequence GetItemByAccountId(IUnitOfWork uow, int accountId)
        {
            // Include loads SequenceNumber in the same query. The result is null when no row has
            // this account id.
            return Table(uow).Include(s => s.SequenceNumber).FirstOrDefault(s => s.AccountId == accountId);
        }
    }
}
