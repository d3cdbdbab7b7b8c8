using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    /// <summary>
    /// The service side of a sale line that carries an amount and its tax.
    /// </summary>
    public interface ISAPISaleEventFinancialLine : ISaleEventFinancialLine
    {
        /// <summary>Whether the line's tax was set from a tax base price (SetTaxBasePrice).</summary>
        bool IsTaxBasePrice { get; set; }
    }
}
