/*
 * Lists the lifetime entries recorded against one business event, in RecordID order.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Linq;
using System.Collections.Generic;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class BusinessEventLifeTimeEventRepository : RepositoryBase<BusinessEventLifeTimeEvent, ISAPIBusinessEventLifeTimeEvent>, IBusinessEventLifeTimeEventRepository
    {
        public IEnumerable<ISAPIBusinessEventLifeTimeEvent> GetByBusinessEventId(IUnitOfWork uow, int businessEventId)
        {
            // The query is not materialised; it runs when enumerated, so the unit of work must
            // still be open then.
            return Table(uow).Where(e => e.BusinessEventId == businessEventId).OrderBy(e => e.RecordID);
        }
    }
}
