using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;

namespace VALNEVIK.Huxley.Services.Accounting.Helpers
{
    /// <summary>
    /// This class is used to delete all records in the BankFeedRecordSuggestionDismissal table that are referencing the businessEventId
    /// </summary>
    internal static class DeleteRecordSuggestionDismissalDeletion
    {
        /// <summary>
        /// Delete BankFeedRecordSuggestionDismissal 
        /// </summary>
        /// <param name="dataSession"></param>
        /// <param name="businessEventId">The businessEventId</param>
        internal static void DeleteForBusinessEvent(IDataSession dataSession, int businessEventId)
        {
            // Ids of zero or below are treated as no event, so nothing is queried.
            if (businessEventId <= 0)
            {
                return;
            }

            // Only a HuxleyDataContext exposes the entity set; any other session makes this a
            // silent no-op.
            var cohesionDataContext = dataSession as HuxleyDataContext;

            if (cohesionDataContext == null)
            {
                return;
            }

            var existing = cohesionDataContext.Set<BankFeedRecordSuggestionDismissal>()
                                        .Where(d => d.BusinessEventId == businessEventId).ToList();

            if (existing.Count == 0)
            {
                return;
            }

            // Batch delete
            cohesionDataContext.Set<BankFeedRecordSuggestionDismissal>().RemoveRange(existing);
        }
    }
}
