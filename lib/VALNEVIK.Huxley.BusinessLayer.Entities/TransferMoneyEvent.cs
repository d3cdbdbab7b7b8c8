/*
 * A business event that moves an amount from one account to another, with a category and a
 * deposited flag. Reversing it runs the base reversal and then swaps the two accounts.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class TransferMoneyEvent : BusinessEvent, ISAPITransferMoneyEvent
    {
        public int? FromAccountId { get; set; }

        public int? ToAccountId { get; set; }

        public decimal Amount { get; set; }

        public int? CategoryId { get; set; }

        public bool IsDeposited { get; set; }

        /// <summary>The reversal moves the money back: the accounts change places.</summary>
        public override void Reverse()
        {
            base.Reverse();
            // The swap goes through a temporary: From 3 and To 7 become From 7 and To 3, and a
            // null ID moves across like any other value.
            var from = FromAccountId;
            FromAccountId = ToAccountId;
            ToAccountId = from;
        }

        public ISAPITransferMoneyEvent Clone()
        {
            return CloneAs<ISAPITransferMoneyEvent>();
        }
    }
}
