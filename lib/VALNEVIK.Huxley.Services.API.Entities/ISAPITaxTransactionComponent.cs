using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The service side of a tax transaction component: the tax as calculated, before any override.
    /// </summary>
    public interface ISAPITaxTransactionComponent : ITaxTransactionComponent
    {
        IMutableAmount CalculatedTaxAmount { get; }

        decimal CalculatedTaxAmountForeign { get; set; }
    }
}
