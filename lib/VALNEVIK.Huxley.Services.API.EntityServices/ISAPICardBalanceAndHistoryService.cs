/*
 * Declares card-level balance and history upkeep, keyed by card id in the caller's data session.
 * It covers creating, reading, updating and deleting the per-card record, and updating balances,
 * transaction history, payment history and average days to pay.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    public interface ISAPICardBalanceAndHistoryService : ICardBalanceAndHistoryService
    {
        ISAPICardBalanceAndHistory GetItemByCardId(IDataSession ds, int cardId);

        void CreateItem(IDataSession ds, int cardId);

        void UpdateItem(IDataSession ds, ISAPICardBalanceAndHistory cardPaymentHistory);

        void DeleteItem(IDataSession ds, int cardId);

        void UpdateCardBalance(IDataSession ds, int cardId, decimal amount);

        /// <summary>
        /// The foreign variant takes a currency id together with both a local amount and
        /// amountForeign, while UpdateCardBalance takes one amount.
        /// </summary>
        void UpdateCardBalanceForeign(IDataSession ds, int cardId, int currencyId, decimal amount, decimal amountForeign);

        void UpdateCardTransactionHistory(IDataSession ds, int cardId, IBaseTransferEventBase baseTransferEvent, decimal amount);

        void UpdateCardPaymentHistory(IDataSession ds, int cardId, IBaseTransferEvent baseTransferEvent);

        /// <summary>
        /// daysToPay is passed together with a ClosedVoucherUpdateType value.
        /// </summary>
        void UpdateAverageDaysToPay(IDataSession ds, int cardId, int daysToPay, ClosedVoucherUpdateType closedSaleUpdate);
    }
}
