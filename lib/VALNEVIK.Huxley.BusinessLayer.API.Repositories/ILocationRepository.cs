using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ILocationRepository : IRepository<ISAPILocation>
    {
        ISAPILocation GetDefaultLocation(IUnitOfWork uow);
    }
}
