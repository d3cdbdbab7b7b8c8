/*
 * Repository contract for account identifier sequences.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IAccountIdentifierSequenceRepository : IRepository<ISAPIAccountIdentifierSequence>
    {
        /// <summary>
        /// Takes no unit of work, unlike the lookup by account id.
        /// </summary>
        ISAPISequenceNumber GetNewSequenceNumber();

        ISAPIAccountIdentifierSequence GetItemByAccountId(IUnitOfWork uow, int accountId);
    }
}
