using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The business event that pays supplier bills.
    /// </summary>
    public interface IPayBillEvent : IBaseTransferEvent, IForeignCurrencyDetails
    {
        IList<IPayBillEventLineBase> Lines { get; }

        int? CardId { get; set; }

        new int? ForeignCurrencyId { get; set; }

        new decimal? CurrencyExchangeRate { get; set; }
    }
}
