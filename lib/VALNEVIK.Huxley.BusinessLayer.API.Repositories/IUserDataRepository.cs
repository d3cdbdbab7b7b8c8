/*
 * Declares the user data repository with one lookup by user id through a unit of work.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IUserDataRepository : IRepository<ISAPIUserData>
    {
        ISAPIUserData GetByUserId(IUnitOfWork uow, int userId);
    }
}
