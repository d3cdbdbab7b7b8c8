using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.Services.API.OrderQuotes
{
    /// <summary>
    /// The service side of a sale order line that carries an amount and its tax.
    /// </summary>
    public interface ISAPISaleOrderFinancialLine : ISaleOrderFinancialLine
    {
        ITaxTransaction TaxTransaction { get; set; }

        bool IsTaxBasePrice { get; set; }
    }
}
