/*
 * Serves account balance lookups for one account id or many. Each overload without a session
 * authorizes, opens a unit of work, and passes it to the matching session overload. The session
 * overloads authorize again, cast the session to IUnitOfWork and hand off to the balance
 * repository. The zero-balance check follows the same cast-and-delegate path with no Authorize
 * call of its own.
 */
#region

using System.Collections.Generic;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;

#endregion

namespace VALNEVIK.Huxley.Services.Entities
{
    [RegisterProfiledType(typeof (IAccountBalanceService))]
    [EndpointContract(typeof (IAccountBalanceService))]
    public class AccountBalanceService :
        BusinessObjectService<IAccountBalance, ISAPIAccountBalance>,
        ISAPIAccountBalanceService
    {
        /// <summary>
        /// Fetched from the company file's repository factory on every access, keyed by the
        /// ISAPIAccountBalance entity type. The cast throws InvalidCastException if the factory
        /// returns some other repository type.
        /// </summary>
        private IAccountBalanceRepository AccountBalanceRepository
        {
            get { return (IAccountBalanceRepository) CompanyFile.RepositoryFactory.GetRepository<ISAPIAccountBalance>(); }
        }

        public AccountBalanceService(ICompanyFile companyFile) : base(companyFile)
        {
        }

        #region IAccountBalanceService Members
        public IAccountBalance GetItemByAccountId(int accountId)
        {
            Authorize();
            // The unit of work is passed where an IDataSession is expected, so this call resolves
            // to the session overload below. That overload runs Authorize a second time.
            using (var unitOfWork = CompanyFile.GetNewUnitOfWork(false))
                return GetItemByAccountId(unitOfWork, accountId);
        }

        public IEnumerable<IAccountBalance> GetItemsByAccountIds(IEnumerable<int> accountIds)
        {
            Authorize();
            using (var unitOfWork = CompanyFile.GetNewUnitOfWork(false))
                return GetItemsByAccountIds(unitOfWork, accountIds);
        }

        public ISAPIAccountBalance GetItemByAccountId(IDataSession ds, int accountId)
        {
            Authorize();
            // Any session that is not an IUnitOfWork fails this cast with InvalidCastException.
            return AccountBalanceRepository.GetItemByAccountId((IUnitOfWork) ds, accountId);
        }

        public IEnumerable<ISAPIAccountBalance> GetItemsByAccountIds(IDataSession ds, IEnumerable<int> accountIds)
        {
            Authorize();
            return AccountBalanceRepository.GetItemsByAccountIds((IUnitOfWork) ds, accountIds);
        }

        public bool IsAccountCurrentBalanceZero(IDataSession ds, int accountId)
        {
            return AccountBalanceRepository.IsAccountCurrentBalanceZero((IUnitOfWork) ds, accountId);
        }

        #endregion
    }
}
