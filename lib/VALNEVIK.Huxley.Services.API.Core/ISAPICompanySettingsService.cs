/*
 * Adds a read of the company settings within a caller's session, and an account-pair combine
 * within that session.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.Services.API.Core
{
    public interface ISAPICompanySettingsService : ICompanySettingsService, IValidator
    {
        ICompanySettings GetSettings(IDataSession dataSession);

        void CombineAccounts(IDataSession ds, IAccountPair accountPair);
    }
}
