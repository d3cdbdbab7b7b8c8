using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>All business events, whatever their kind.</summary>
    public class BusinessEventRepository : BusinessEventRepositoryBase<BusinessEvent, ISAPIBusinessEvent>, IBusinessEventRepository
    {
        public bool HasConnectedEvents(IUnitOfWork uow, int businessEventId)
        {
            return Table(uow).Any(e => e.ConnectedBusinessEventId == businessEventId);
        }
    }
}
