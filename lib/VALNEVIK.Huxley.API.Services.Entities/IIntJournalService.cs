/*
 * Extends IJournalService from the Accounting namespace and declares no further members.
 */
using VALNEVIK.Huxley.API.Services.Accounting;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    public interface IIntJournalService : IJournalService
    {
    }
}
