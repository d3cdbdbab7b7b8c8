using System.Collections.Generic;
using VALNEVIK.Huxley.Presentation.API.PresentationEntities;

namespace VALNEVIK.Huxley.Presentation.API
{
    /// <summary>
    /// Short lists of the company file's records for pick lists (the accounts, the employees and their addresses,
    /// the tax tables).
    /// </summary>
    public interface IPresentationLookupService
    {
        IEnumerable<IAccountLookup> GetAllAccountLookups();

        IEnumerable<ICardLookup> GetAllEmployeeLookups();

        IEnumerable<ICardAddressLookup> GetAllCardAddressLookups();

        IEnumerable<ITaxTableLookup> GetAllTaxTableLookups();
    }
}
