using System.Collections.Generic;
using VALNEVIK.Huxley.Presentation.API.PresentationEntities;

namespace VALNEVIK.Huxley.Presentation.API
{
    /// <summary>
    /// Short lists of the company file's records for pick lists (the accounts, ...).
    /// </summary>
    public interface IPresentationLookupService
    {
        IEnumerable<IAccountLookup> GetAllAccountLookups();
    }
}
