using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.EventManagement
{
    /// <summary>
    /// Sets the tax of a sale's line with the tax codes given (no lookup in the company file), for the
    /// calculators that work on a sale away from its file.
    /// </summary>
    public interface ISaleEventServiceLocalTax
    {
        ISaleEvent SetTaxLocally(ISaleEvent saleEvent, int lineIndex, ITaxCode taxCode, IDictionary<int, ITaxCode> taxCodeMetaData);

        ISaleEvent SetTaxLocally(ISaleEvent saleEvent, int lineIndex, ITaxCode taxCode, decimal taxInclusiveAmount, IDictionary<int, ITaxCode> taxCodeMetaData);
    }
}
