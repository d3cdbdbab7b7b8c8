using VALNEVIK.Huxley.BusinessLayer.Core;
using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class LocationRepository : RepositoryBase<Location, ISAPILocation>, ILocationRepository
    {
        /// <summary>
        /// The company's first location, which is the default one.
        /// </summary>
        public ISAPILocation GetDefaultLocation(IUnitOfWork uow)
        {
            return Table(uow).OrderBy(l => l.RecordID).FirstOrDefault();
        }
    }
}
