using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A line of a sale template with an amount: its account, job and tax code.
    /// </summary>
    public interface ISaleEventFinancialLineTemplate : ISaleEventLineTemplate, IFinanceTaxCodeLine
    {
        int? AccountId { get; set; }

        int? JobId { get; set; }

        IMutableAmount Amount { get; }
    }
}
