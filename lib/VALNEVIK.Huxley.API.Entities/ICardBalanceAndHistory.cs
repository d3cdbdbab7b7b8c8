using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A card's current balance and its history: highest balance and transaction, last payment and
    /// transaction, and the totals that the average days to pay come from.
    /// </summary>
    public interface ICardBalanceAndHistory : IAggregateRoot
    {
        int Id { get; }

        int CardId { get; set; }

        decimal CurrentBalance { get; set; }

        decimal HistoryHighestBalance { get; set; }

        decimal HistoryHighestTransactionAmount { get; set; }

        DateTime? HistoryLastPayment { get; set; }

        DateTime? HistoryLastTransaction { get; set; }

        int HistoryTotalDaysToPay { get; set; }

        int HistoryTotalNumberPaid { get; set; }
    }
}
