namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A line of a bank deposit: the money of one event put into the bank account.</summary>
    public class CashReceiptEventBankDepositLine : EntityBase
    {
        /// <summary>The bank deposit (a cash receipt event) the line belongs to.</summary>
        public int CashReceiptEventId { get; set; }

        /// <summary>The event whose money is deposited.</summary>
        public int BusinessEventId { get; set; }

        public decimal Amount { get; set; }
    }
}
