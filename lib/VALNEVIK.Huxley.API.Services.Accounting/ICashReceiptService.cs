/*
 * Extends the generic event service for cash receipt events with several factories: blank receipt
 * lines, both kinds of bank deposit line (from a cash receipt or from a received payment), and
 * blank payment details. It also adds reversals and a lookup of the next event number.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Services.Accounting
{
    /// <summary>
    /// The events that receive money into an account, and the bank deposits.
    /// </summary>
    public interface ICashReceiptService : IEventService<ICashReceiptEvent>
    {
        ICashReceiptEventLine GetNewLine();

        ICashReceiptEventBankDepositFromCashReceiptLine GetNewBankDepositFromCashReceiptLine();

        ICashReceiptEventBankDepositFromReceivePaymentLine GetNewBankDepositFromReceivePaymentLine();

        IPaymentDetails GetNewPaymentDetails();

        ICashReceiptEvent GetReversal(ICashReceiptEvent originalEvent);

        string GetNextEventId();
    }
}
