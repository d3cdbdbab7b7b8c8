using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ICompanyPreferencesRepository : IRepository<ISAPICompanyPreferences>
    {
        /// <summary>
        /// The file's preferences, or a new unsaved object when none are stored.
        /// </summary>
        ICompanyPreferences GetPreferences(IUnitOfWork uow);

        /// <summary>
        /// Marks an attached item changed, so SubmitChanges writes it.
        /// </summary>
        void PrepareItemForUpdate(IUnitOfWork uow, ISAPICompanyPreferences item);
    }
}
