/*
 * Keeps each card's running balance, per-currency foreign balances and payment-history figures,
 * read and written through two repositories from the company file's repository factory. Methods
 * that take an IDataSession only stage inserts, updates or deletes on that session and never
 * submit it, so the caller must submit. The exception is the new-row branch of
 * UpdateCardBalanceForeign, which commits through a unit of work of its own. Methods without a
 * session open a unit of work themselves and dispose it before returning. The validation members
 * delegate to a validation service that is created once and then cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Entities;
using VALNEVIK.Huxley.Services.API.Factories;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.Services.Entities
{
    /// <summary>
    /// Service for the balance-and-history row of a card and its foreign-currency balance rows; the
    /// constructor only passes the company file to the base Service.
    /// </summary>
    [RegisterProfiledType(typeof(ICardBalanceAndHistoryService))]
    [EndpointContract(typeof(ICardBalanceAndHistoryService))]
    public class CardBalanceAndHistoryService : Service, ISAPICardBalanceAndHistoryService
    {
        /// <summary>
        /// Each access asks the factory again and casts the result to the repository interface that
        /// exposes card-id lookups.
        /// </summary>
        private ICardBalanceAndHistoryRepository CardBalanceAndHistoryRepository => (ICardBalanceAndHistoryRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPICardBalanceAndHistory>();
        private ICardBalanceForeignRepository CardBalanceForeignRepository => (ICardBalanceForeignRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPICardBalanceForeign>();

        /// <summary>
        /// Stays null until ValidationService first runs; the null-forgiving initializer only
        /// silences the nullable warning.
        /// </summary>
        ISAPIValidationService _validationService = null!;
        /// <summary>
        /// Created on first use from the company file's application and cached for the life of this
        /// service instance.
        /// </summary>
        ISAPIValidationService ValidationService => _validationService ??= (ISAPIValidationService)((ICompanyFile)CompanyFile).Application.CreateService<IValidationService>((ICompanyFile)CompanyFile);

        /// <inheritdoc />
        public IEnumerable<IBusinessRuleDescriptor> GetValidationRules(Type t)
        {
            return ((IValidator)ValidationService).GetValidationRules(t);
        }
        /// <inheritdoc />
        public IEnumerable<IValidationResult> Validate(object entity)
        {
            return ((IValidator)ValidationService).Validate(entity);
        }
        /// <inheritdoc />
        public IEnumerable<IValidationResult> Validate(object entity, string propertyName)
        {
            return ((IValidator)ValidationService).Validate(entity, propertyName);
        }
        /// <inheritdoc />
        public IEnumerable<IValidationResult> Validate(object entity, IEnumerable<string> propertyNames)
        {
            // Results are appended in the order the names are given; an empty name list returns an
            // empty list, and a name listed twice is validated twice.
            var result = new List<IValidationResult>();
            foreach (var propertyName in propertyNames)
            {
                result.AddRange(Validate(entity, propertyName));
            }
            return result;
        }

        public CardBalanceAndHistoryService(ICompanyFile companyFile)
            : base(companyFile)
        {
        }

        public IEnumerable<ICardBalanceAndHistory> GetAllItems()
        {
            return null;
        }

        public void CreateItem(int cardId)
        {
            // Opens its own unit of work, so the new row is committed at once, separately from any
            // session the caller holds.
            using var ds = CompanyFile.GetNewUnitOfWork(false);
            CreateItem(ds, cardId);
            ((ISubmittableContext)ds).SubmitChanges();
        }

        public ICardBalanceAndHistory GetItemByCardId(int cardId)
        {
            using var ds = CompanyFile.GetNewUnitOfWork(false);
            return GetItemByCardId(ds, cardId);
        }

        /// <summary>
        /// The session is cast to IUnitOfWork, so callers must pass a session that implements it;
        /// every other session overload below does the same.
        /// </summary>
        public ISAPICardBalanceAndHistory GetItemByCardId(IDataSession ds, int cardId)
        {
            return CardBalanceAndHistoryRepository.GetItemByCardId((IUnitOfWork)ds, cardId);
        }

        private ISAPICardBalanceForeign GetCardBalanceForeignByCardId(IDataSession ds, int cardId, int currencyId)
        {
            return CardBalanceForeignRepository.GetItemByCardIdAndCurrencyId((IUnitOfWork)ds, cardId, currencyId);
        }

        public void CreateItem(IDataSession ds, int cardId)
        {
            // Only CardId is set here; every other field keeps the value the repository's new item
            // starts with.
            var cardBalance = CardBalanceAndHistoryRepository.GetNewItem();
            cardBalance.CardId = cardId;
            CardBalanceAndHistoryRepository.Insert((IUnitOfWork)ds, cardBalance);
        }

        public void UpdateItem(IDataSession ds, ISAPICardBalanceAndHistory cardPaymentHistory)
        {
            CardBalanceAndHistoryRepository.Update((IUnitOfWork)ds, cardPaymentHistory);
        }

        public void DeleteItem(IDataSession ds, int cardId)
        {
            // Looks the row up in the same session, so a row staged earlier in that session can be
            // found and removed.
            var cardPaymentHistory = CardBalanceAndHistoryRepository.GetItemByCardId((IUnitOfWork)ds, cardId);
            CardBalanceAndHistoryRepository.Delete((IUnitOfWork)ds, cardPaymentHistory);
        }

        public void UpdateCardBalance(IDataSession ds, int cardId, decimal amount)
        {
            // A zero amount returns before any lookup, so no read or update is staged.
            if (amount == 0) return;
            var cardPaymentHistory = GetItemByCardId(ds, cardId);
            // Signed delta: for example, a balance of 100 with an amount of -30 becomes 70.
            cardPaymentHistory.CurrentBalance += amount;
            CardBalanceAndHistoryRepository.Update((IUnitOfWork)ds, cardPaymentHistory);
        }

        public void UpdateCardBalanceForeign(IDataSession ds, int cardId, int currencyId, decimal amount, decimal amountForeign)
        {
            // Returns only when both deltas are zero; a non-zero local amount with a zero foreign
            // amount is still applied.
            if (amountForeign == 0 && amount == 0) return;
            var history = GetCardBalanceForeignByCardId(ds, cardId, currencyId);
            if (history != null)
            {
                // An existing row for this card and currency receives both deltas, each added to
                // its own running total.
                history.CurrentBalanceLocal += amount;
                history.CurrentBalanceForeign += amountForeign;
                CardBalanceForeignRepository.Update((IUnitOfWork)ds, history);
            }
            else
            {
                // Create a new history object that will maintain this currency's balance
                using var ds2 = CompanyFile.GetNewUnitOfWork(false);
                // With no row for this currency yet, the deltas become the starting balances:
                // amount 50 and amountForeign 40 start the row at 50 and 40.
                history = CardBalanceForeignRepository.GetNewItem();
                history.CardId = cardId;
                history.ForeignCurrencyId = currencyId;
                history.CurrentBalanceLocal = amount;
                history.CurrentBalanceForeign = amountForeign;
                // Inserted and submitted through ds2 rather than ds.
                CardBalanceForeignRepository.Insert(ds2, history);

                ((ISubmittableContext)ds2).SubmitChanges();
            }
        }

        public void UpdateCardTransactionHistory(IDataSession ds, int cardId, IBaseTransferEventBase baseTransferEvent, decimal amount)
        {
            var cardPaymentHistory = GetItemByCardId(ds, cardId);
            // High-water mark: keeps the larger of the stored highest balance and the current
            // balance, so a stored 500 with a current 300 stays 500.
            cardPaymentHistory.HistoryHighestBalance = (cardPaymentHistory.HistoryHighestBalance > cardPaymentHistory.CurrentBalance)
                ? cardPaymentHistory.HistoryHighestBalance
                : cardPaymentHistory.CurrentBalance;
            // Keeps the largest transaction amount seen; a negative amount never replaces a stored
            // value that is greater.
            cardPaymentHistory.HistoryHighestTransactionAmount = (cardPaymentHistory.HistoryHighestTransactionAmount > amount)
                ? cardPaymentHistory.HistoryHighestTransactionAmount : amount;
            if (cardPaymentHistory.HistoryLastTransaction.HasValue)
            {
                // Keeps the later of the stored date and the event date, so an event replayed out
                // of order cannot move the date back.
                cardPaymentHistory.HistoryLastTransaction = (cardPaymentHistory.HistoryLastTransaction.Value > baseTransferEvent.DateOccurred)
                    ? cardPaymentHistory.HistoryLastTransaction
                    : baseTransferEvent.DateOccurred;
            }
            else
            {
                cardPaymentHistory.HistoryLastTransaction = baseTransferEvent.DateOccurred;
            }
            CardBalanceAndHistoryRepository.Update((IUnitOfWork)ds, cardPaymentHistory);
        }

        public void UpdateCardPaymentHistory(IDataSession ds, int cardId, IBaseTransferEvent baseTransferEvent)
        {
            var cardPaymentHistory = GetItemByCardId(ds, cardId);
            // Applies the same highest-balance rule as UpdateCardTransactionHistory.
            cardPaymentHistory.HistoryHighestBalance = (cardPaymentHistory.HistoryHighestBalance > cardPaymentHistory.CurrentBalance)
                ? cardPaymentHistory.HistoryHighestBalance
                : cardPaymentHistory.CurrentBalance;
            if (cardPaymentHistory.HistoryLastPayment.HasValue)
            {
                // With a date already stored, the later date always wins and the overpayment check
                // below is not applied.
                cardPaymentHistory.HistoryLastPayment = (cardPaymentHistory.HistoryLastPayment.Value > baseTransferEvent.DateOccurred) ? cardPaymentHistory.HistoryLastPayment : baseTransferEvent.DateOccurred;
            }
            else
            {
                // GetType() is compared exactly, so subclasses of PurchaseEvent or SaleEvent never
                // count as overpayments; a negative AllocatedAmount marks an overpayment.
                var purchaseOverpayment = (baseTransferEvent.GetType() == typeof(PurchaseEvent) && ((PurchaseEvent)baseTransferEvent).AllocatedAmount < 0);
                var saleOverpayment = (baseTransferEvent.GetType() == typeof(SaleEvent) && ((SaleEvent)baseTransferEvent).AllocatedAmount < 0);

                // The first payment date is recorded only when the event is not an overpayment, so
                // a card whose first event is an overpayment keeps no last-payment date.
                if (!purchaseOverpayment && !saleOverpayment)
                {
                    cardPaymentHistory.HistoryLastPayment = baseTransferEvent.DateOccurred;
                }
            }

            CardBalanceAndHistoryRepository.Update((IUnitOfWork)ds, cardPaymentHistory);
        }

        public void UpdateAverageDaysToPay(IDataSession ds, int cardId, int daysToPay, ClosedVoucherUpdateType closedSaleUpdate)
        {
            var cardPaymentHistory = GetItemByCardId(ds, cardId);
            // Remove gives -1 and every other update type gives +1, so removing an entry reverses
            // an earlier add.
            var multiplier = (closedSaleUpdate == ClosedVoucherUpdateType.Remove ? -1 : 1);
            cardPaymentHistory.HistoryTotalNumberPaid += multiplier;
            // Adding with daysToPay 12 raises the count by 1 and the total days by 12; a Remove
            // with the same 12 takes both back.
            cardPaymentHistory.HistoryTotalDaysToPay += (daysToPay * multiplier);
            CardBalanceAndHistoryRepository.Update((IUnitOfWork)ds, cardPaymentHistory);
        }

        public ISAPICardBalanceForeign GetCardBalanceForeignByCardIdAndCurrencyId(int cardId, int foreignCurrencyId)
        {
            // Each read-only lookup opens a short-lived unit of work that is disposed when the
            // method returns.
            using var ds = CompanyFile.GetNewUnitOfWork(true);
            return CardBalanceForeignRepository.GetItemByCardIdAndCurrencyId(ds, cardId, foreignCurrencyId);
        }

        public List<ISAPICardBalanceForeign> GetCardBalanceForeignByCardId(int cardId)
        {
            using var ds = CompanyFile.GetNewUnitOfWork(true);
            // ToList runs the query while the unit of work is still open.
            return CardBalanceForeignRepository.GetItemByCardId(ds, cardId).ToList();
        }

        public ISAPICardBalanceAndHistory GetCardBalanceByCardId(int cardId)
        {
            using var ds = CompanyFile.GetNewUnitOfWork(true);
            return CardBalanceAndHistoryRepository.GetItemByCardId(ds, cardId);
        }
    }
}
