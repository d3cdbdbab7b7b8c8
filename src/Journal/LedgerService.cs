/*
 * Declares a type registered for the journal-service interface. Its constructor takes a company
 * file and keeps nothing, so instances hold no state.
 */
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;

namespace VALNEVIK.Huxley.Services.Journal
{
    [RegisterProfiledType(typeof(IJournalService), ProductCode.Undefined, ComplianceRegion.Undefined)]
    public class LedgerService
    {
        public LedgerService(ICompanyFile companyFile)
        {
        }
    }
}
