using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IUserPropertyRepository : IRepository<ISAPIUserProperty>
    {
        void DeleteByUser(IUnitOfWork uow, int userId);
    }
}
