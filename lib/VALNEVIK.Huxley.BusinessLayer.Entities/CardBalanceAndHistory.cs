/*
 * Holds a card's current balance and payment history: highest balance and transaction amount, last
 * payment and transaction dates, and total days to pay with the number of payments. Clone returns
 * a copy through CloneAs.
 */
using System;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CardBalanceAndHistory : EntityBase, ISAPICardBalanceAndHistory
    {
        public int CardId { get; set; }

        public decimal CurrentBalance { get; set; }

        public decimal HistoryHighestBalance { get; set; }

        public decimal HistoryHighestTransactionAmount { get; set; }

        public DateTime? HistoryLastPayment { get; set; }

        public DateTime? HistoryLastTransaction { get; set; }

        /// <summary>
        /// HistoryTotalDaysToPay is kept next to HistoryTotalNumberPaid, so an average is the first
        /// divided by the second, which needs a check for zero payments.
        /// </summary>
        public int HistoryTotalDaysToPay { get; set; }

        public int HistoryTotalNumberPaid { get; set; }

        public ISAPICardBalanceAndHistory Clone()
        {
            return CloneAs<ISAPICardBalanceAndHistory>();
        }
    }
}
