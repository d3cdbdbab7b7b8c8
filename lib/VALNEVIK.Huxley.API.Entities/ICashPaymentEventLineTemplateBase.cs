using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A line of a CashPaymentEvent template of any kind: its tax code and amount.
    /// </summary>
    public interface ICashPaymentEventLineTemplateBase : IDomainObject, IFinanceTaxCodeLine
    {
        IMutableAmount Amount { get; }
    }
}
