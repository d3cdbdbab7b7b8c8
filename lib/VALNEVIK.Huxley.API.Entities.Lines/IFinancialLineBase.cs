using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A line of an event, order or quote that carries an amount posted to an account, with its tax.
    /// </summary>
    public interface IFinancialLineBase : IAmountsLine
    {
        int? AccountId { get; set; }

        int? JobId { get; set; }

        ITaxTransaction TaxTransaction { get; set; }
    }
}
