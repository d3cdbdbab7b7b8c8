/*
 * Reads the company preferences row and hands an edited one to the data context for update.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The company file's one row of preferences.
    /// </summary>
    public class CompanyPreferencesRepository : RepositoryBase<CompanyPreferences, ISAPICompanyPreferences>, ICompanyPreferencesRepository
    {
        public ICompanyPreferences GetPreferences(IUnitOfWork uow)
        {
            // If several rows exist, the one with the lowest RecordID is used. An empty table
            // gives new, unsaved default preferences rather than null.
            return Table(uow).OrderBy(p => p.RecordID).FirstOrDefault() ?? new CompanyPreferences();
        }

        public void PrepareItemForUpdate(IUnitOfWork uow, ISAPICompanyPreferences item)
        {
            ((HuxleyDataContext)uow).Update((CompanyPreferences)item);
        }
    }
}
