using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.API.Core
{
    /// <summary>
    /// What every business event service answers about the jobs its events use.
    /// </summary>
    public interface ISAPIEventManagementServiceBase
    {
        bool HasEventsReferenceJobId(IDataSession ds, int jobId);

        void RemoveJobReferencedByEvents(IDataSession ds, int jobId);

        bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId);

        void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId);
    }
}
