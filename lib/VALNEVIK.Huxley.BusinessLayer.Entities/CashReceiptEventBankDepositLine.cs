using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A line of a bank deposit: the money of one earlier event put into the bank account (the line's account is the
    /// account the money waited in). The kinds name the deposited event by its own kind of id; all of them keep it here.
    /// </summary>
    public class CashReceiptEventBankDepositLine : CashReceiptEventLineBase, ICashReceiptEventBankDepositLine
    {
        /// <summary>The event whose money is deposited.</summary>
        public int DepositedEventId { get; set; }
    }
}
