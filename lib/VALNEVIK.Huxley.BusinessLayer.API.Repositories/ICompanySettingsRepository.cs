using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ICompanySettingsRepository : IRepository<ISAPICompanySettings>
    {
        /// <summary>
        /// The file's settings, or a new unsaved object when none are stored.
        /// </summary>
        ICompanySettings GetSettings(IUnitOfWork uow);
    }
}
