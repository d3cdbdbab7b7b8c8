using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The business event that settles a supplier debit.
    /// </summary>
    public interface ISettlePurchaseReturnEvent : IBusinessEventBase
    {
        IList<ISettlePurchaseReturnEventLineBase> Lines { get; }

        /// <summary>The debit (purchase return) being settled.</summary>
        int? PurchaseEventId { get; set; }

        decimal? CurrencyExchangeRate { get; set; }
    }
}
