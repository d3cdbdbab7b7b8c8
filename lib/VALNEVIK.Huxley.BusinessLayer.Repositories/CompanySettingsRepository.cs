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
    /// The company file's one row of settings.
    /// </summary>
    public class CompanySettingsRepository : RepositoryBase<CompanySettings, ISAPICompanySettings>, ICompanySettingsRepository, IRepository<ISAPICompanySettings>
    {
        public ICompanySettings GetSettings(IUnitOfWork uow)
        {
            return Table(uow).OrderBy(s => s.RecordID).FirstOrDefault() ?? new CompanySettings();
        }

        /// <summary>
        /// Attaching saved settings marks them changed, so SubmitChanges writes them.
        /// </summary>
        public new void Attach(IUnitOfWork uow, ISAPICompanySettings item)
        {
            ((HuxleyDataContext)uow).Update((CompanySettings)item);
        }
    }
}
