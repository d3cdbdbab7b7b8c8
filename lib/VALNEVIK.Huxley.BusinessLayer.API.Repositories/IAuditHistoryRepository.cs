/*
 * Declares the repository of audit history records; it adds no members of its own.
 */
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IAuditHistoryRepository : IRepository<ISAPIAuditHistory>
    {
    }
}
