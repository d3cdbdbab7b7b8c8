using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IUserPreferencesRepository : IRepository<ISAPIUserPreferences>
    {
        ISAPIUserPreferences GetPreferences(IUnitOfWork uow, int userId);
    }
}
