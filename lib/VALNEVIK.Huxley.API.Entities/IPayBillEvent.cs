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

        /// <summary>The amount of the payment paid out by later events (an electronic payment).</summary>
        VALNEVIK.Huxley.API.Core.IMutableAmount AllocatedAmount { get; }

        /// <summary>The event the payment reverses.</summary>
        int? ReversalBusinessEventId { get; set; }

        VALNEVIK.Huxley.API.Enums.DocumentAction DocumentActionIntended { get; set; }

        bool ChequeAlreadyPrinted { get; set; }

        bool? IsElectronicallyProcessed { get; set; }

        /// <summary>Whether the payment has lines (bills or orders it pays).</summary>
        bool HasLines { get; }

        /// <summary>The supplier's address printed on the payment.</summary>
        string Address { get; set; }

        /// <summary>The statement text of an electronic payment (the lodgement reference).</summary>
        string Text01 { get; set; }

        string Text02 { get; set; }

        string Text03 { get; set; }
    }
}
