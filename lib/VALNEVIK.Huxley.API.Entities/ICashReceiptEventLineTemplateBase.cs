using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A line of a CashReceiptEvent template of any kind: its account, job, tax code and amount.
    /// </summary>
    public interface ICashReceiptEventLineTemplateBase : IDomainObject, IFinanceTaxCodeLine
    {
        int? AccountId { get; set; }

        int? JobId { get; set; }

        string Description { get; set; }

        IMutableAmount Amount { get; }
    }
}
