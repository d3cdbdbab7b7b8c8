using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class UserPropertyRepository : RepositoryBase<UserProperty, ISAPIUserProperty>, IUserPropertyRepository
    {
        public void DeleteByUser(IUnitOfWork uow, int userId)
        {
            Table(uow).DeleteAllOnSubmit(Table(uow).Where(p => p.UserId == userId).ToList());
        }
    }
}
