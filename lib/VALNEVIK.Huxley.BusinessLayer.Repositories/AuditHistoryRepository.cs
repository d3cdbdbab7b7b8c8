/*
 * Gives audit history records the repository base's standard reads and writes, with nothing added.
 */
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class AuditHistoryRepository : RepositoryBase<AuditHistory, ISAPIAuditHistory>, IAuditHistoryRepository
    {
    }
}
