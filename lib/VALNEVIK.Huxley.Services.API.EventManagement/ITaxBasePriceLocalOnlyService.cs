using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.EventManagement
{
    /// <summary>
    /// Sets a line's tax from a tax base price with the tax codes given (no lookup in the company file).
    /// </summary>
    public interface ITaxBasePriceLocalOnlyService<TEvent>
    {
        TEvent SetTaxBasePriceLocally(TEvent businessEvent, int lineIndex, ITaxCode taxCode, decimal taxBasisAmount, IDictionary<int, ITaxCode> taxCodeMetaData);
    }
}
