using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The business event that settles a customer credit.
    /// </summary>
    public interface ISettleSaleReturnEvent : IBusinessEventBase
    {
        IList<ISettleSaleReturnEventLineBase> Lines { get; }

        /// <summary>The credit (sale return) being settled.</summary>
        int? SaleEventId { get; set; }

        decimal? CurrencyExchangeRate { get; set; }
    }
}
