using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A line of a sale event with an amount, an account and a tax code.
    /// </summary>
    public interface ISaleEventFinancialLine : ISaleEventLineBase, IFinancialLineBase, IFinanceLine, ITaxableLine
    {
        new int? AccountId { get; set; }

        new int? JobId { get; set; }

        new string Description { get; set; }

        new VALNEVIK.Huxley.API.Core.IMutableAmount Amount { get; }

        new decimal? AmountForeign { get; set; }

        new ITaxTransaction TaxTransaction { get; set; }
    }
}
