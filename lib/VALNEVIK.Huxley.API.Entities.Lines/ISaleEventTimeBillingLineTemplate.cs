using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A timebilling line of a SaleEvent template.
    /// </summary>
    public interface ISaleEventTimeBillingLineTemplate : ISaleEventLineTemplate, IFinanceTaxCodeLine
    {
        int? AccountId { get; set; }

        int? JobId { get; set; }

        IMutableAmount Amount { get; }
    }
}
