/*
 * Closes purchase events by recording a closing date, keeps supplier payment-timing averages up to
 * date, and inserts batches of purchase events inside one transaction. SetDateClosed and
 * UpdateSupplierAverageDaysToPay both read the latest payment settlement date through a separate
 * summary session, then write back through the caller's session or the card service. InsertItems
 * wraps PerformInsertItems in a transaction scope. PerformInsertItems inserts every item and
 * submits, then moves payments against each inserted purchase and submits again. The scope is
 * completed unless warnings are not ignored and an error result exists, and loaded hooks run only
 * after the scope has ended.
 */
namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    using VALNEVIK.Huxley.API.Configuration;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Reports;
    using VALNEVIK.Huxley.API.Core.Settings;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.DataAccessLayer;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Entities.Items;
    using VALNEVIK.Huxley.API.Entities.Lines;
    using VALNEVIK.Huxley.API.Services.Accounting;
    using VALNEVIK.Huxley.BusinessLayer.API.Factories;
    using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
    using VALNEVIK.Huxley.BusinessLayer.Core;
    using VALNEVIK.Huxley.BusinessLayer.Entities;
    using VALNEVIK.Huxley.BusinessLayer.Entities.Factories;
    using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
    using VALNEVIK.Huxley.BusinessLayer.Framework.Entities;
    using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
    using VALNEVIK.Huxley.ServiceModel;
    using VALNEVIK.Huxley.Services.API.Core;
    using VALNEVIK.Huxley.Services.API.EntityServices;
    using VALNEVIK.Huxley.Services.API.Events;
    using VALNEVIK.Huxley.Services.API.Responses;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class PurchaseEventService :
        InventoryBaseTransferEventManagementService<IPurchaseEvent, ISAPIPurchaseEvent,
            IPurchaseEventItemLine>, ISAPIPurchaseEventService,
        VALNEVIK.Huxley.Services.API.Core.ISAPIEventManagementService<IPurchaseEvent>
    {
        /// <summary>
        /// Passes no payment id, so the last settlement date is taken across all payments for the
        /// purchase.
        /// </summary>
        private void SetDateClosed(IDataSession ds, ISAPIPurchaseEvent purchaseEvent, DateTime? dateOccurred)
        {
            SetDateClosed(ds, purchaseEvent, dateOccurred, null);
        }

        private void SetDateClosed(IDataSession ds, ISAPIPurchaseEvent purchaseEvent, DateTime? dateOccurred, int? paymentEventId)
        {
            // DateTime.MinValue is treated as no date, so it can never win the comparison below,
            // and on an open event it clears DateClosed.
            if (dateOccurred.HasValue && dateOccurred.Value == DateTime.MinValue)
            {
                dateOccurred = null;
            }

            // A closed event's date is pushed forward to its latest settlement date, with the
            // given payment left out when an id is supplied. For example, a date of 1 March and a
            // last payment on 5 March give 5 March. A null date stays null, because the lifted
            // comparison with null is false.
            if (!purchaseEvent.IsOpen)
            {
                var lastPaymentDate = paymentEventId.HasValue ?
                    GetLastPurchasePaymentDate(ds, purchaseEvent, paymentEventId.Value) :
                    GetLastPurchasePaymentDate(ds, purchaseEvent);

                if (lastPaymentDate > dateOccurred)
                {
                    dateOccurred = lastPaymentDate;
                }
            }

            // For an open event only a null date is written, which clears DateClosed; a non-null
            // date is ignored.
            if (!purchaseEvent.IsOpen || dateOccurred == null)
            {
                // The screen lookup and repository update happen only when the stored value
                // actually changes.
                if (purchaseEvent.DateClosed != dateOccurred)
                {
                    purchaseEvent.DateClosed = dateOccurred;

                    var screenId = ((IPurchaseEventRepository)Repository).GetBusinessEventCreatedByScreenById((IUnitOfWork)ds, purchaseEvent.Id);
                    // IsPurged is recalculated on every change, clearing included: it is true only
                    // when the event was created by one of these screens, otherwise false.
                    purchaseEvent.IsPurged = screenId == (int)BusinessEventScreenId.EnterServiceBill ||
                                             screenId == (int)BusinessEventScreenId.EnterStockBill ||
                                             screenId == (int) BusinessEventScreenId.BankSelect || 
                                             screenId == (int)BusinessEventScreenId.StoreSelect ||
                                             screenId == (int)BusinessEventScreenId.PaymentSelect ||
                                             screenId == (int)BusinessEventScreenId.EnterPurchaseReturn;

                    Repository.Update((IUnitOfWork)ds, purchaseEvent);
                }
            }
        }

        private void UpdateSupplierAverageDaysToPay(IDataSession ds, ISAPIPurchaseEvent purchaseEvent,
            ClosedVoucherUpdateType closedPurchaseUpdate)
        {
            UpdateSupplierAverageDaysToPay(ds, purchaseEvent, closedPurchaseUpdate, null);
        }

        internal void UpdateSupplierAverageDaysToPay(IDataSession ds, ISAPIPurchaseEvent purchaseEvent,
            ClosedVoucherUpdateType closedPurchaseUpdate, DateTime? dateClosed)
        {
            // The card service receives the computed day counts for the purchase's card; CardId
            // must have a value.
            var cardService = CompanyFile.Application.CreateService<ISAPICardBalanceAndHistoryService>(CompanyFile);
            var lastPaymentSettlementDate = GetLastPurchasePaymentDate(ds, purchaseEvent);
            int daysToPay;

            // Days to pay run from the first loaded date to the last settlement date, while
            // paid-to-date does not exceed the first loaded amount. For example, 1 January to 31
            // January gives 30. Paying more than that amount records 0.
            if (purchaseEvent.FirstLoadedInclusiveAmount.Value >= purchaseEvent.PaidToDate.Value)
            {
                daysToPay = (lastPaymentSettlementDate - purchaseEvent.FirstLoadedDateOccurred).Days;
            }
            else
            {
                daysToPay = 0;
            }

            // A supplied close date overrides the settlement date as the end point for days
            // overdue.
            DateTime endDate = lastPaymentSettlementDate;
            if (dateClosed.HasValue)
            {
                endDate = dateClosed.Value;
            }

            // Overpaid events count 0 days overdue; otherwise the count runs from DateOccurred to
            // the end date and can come out negative.
            var daysOverdue = purchaseEvent.IsOverpaid ? 0 : (endDate - purchaseEvent.DateOccurred).Days;

            // Values not listed here update nothing.
            switch (closedPurchaseUpdate)
            {
                case ClosedVoucherUpdateType.UpdateDaysToPay:
                    cardService.UpdateAverageDaysToPay(ds, purchaseEvent.CardId.Value, daysToPay, ClosedVoucherUpdateType.UpdateDaysToPay);
                    break;
                case ClosedVoucherUpdateType.UpdateDaysOverdue:
                    // In this case only, an occurrence date on or after the end date records zero
                    // rather than a negative count.
                    if (purchaseEvent.DateOccurred >= endDate) daysOverdue = 0;
                    cardService.UpdateAverageDaysToPay(ds, purchaseEvent.CardId.Value, daysOverdue, ClosedVoucherUpdateType.UpdateDaysOverdue);
                    break;
                case ClosedVoucherUpdateType.UpdateDaysToPayAndOverdue:
                    cardService.UpdateAverageDaysToPay(ds, purchaseEvent.CardId.Value, daysToPay, ClosedVoucherUpdateType.UpdateDaysToPay);
                    cardService.UpdateAverageDaysToPay(ds, purchaseEvent.CardId.Value, daysOverdue, ClosedVoucherUpdateType.UpdateDaysOverdue);
                    break;
            }
        }

        /// <summary>
        /// Uses its own summary session, which is disposed before the date is returned.
        /// </summary>
        private DateTime GetLastPurchasePaymentDate(IDataSession ds, IPurchaseEvent purchaseEvent)
        {
            using (var session = CompanyFile.GetSummaryDataSession(true))
            {
                return PurchaseEventRepository.GetLastPaymentSettlementDate(session, purchaseEvent.Id);
            }
        }

        /// <summary>
        /// Same as the overload above, but the given payment is left out of the latest-date search.
        /// </summary>
        private DateTime GetLastPurchasePaymentDate(IDataSession ds, IPurchaseEvent purchaseEvent, int paymentId)
        {
            using (var session = CompanyFile.GetSummaryDataSession(true))
            {
                return PurchaseEventRepository.GetLastPaymentSettlementDateExcludingThisPayment(session, purchaseEvent.Id, paymentId);
            }
        }

        /// <summary>
        /// Checks payments first, then allocated returns, then refunds. It returns true at the
        /// first link found and false only when none of the three exist.
        /// </summary>
        private bool AnyEventsLinkedToPurchase(IDataSession ds, IPurchaseEvent purchaseEvent)
        {

            if (PayBillEventRepository.HasAnyPaymentsForPurchase((IUnitOfWork)ds, purchaseEvent.Id))
            {
                return true;
            }

            if (SettlePurchaseReturnEventRepository.HasAnyReturnsAllocatedForPurchase((IUnitOfWork)ds, purchaseEvent.Id))
            {
                return true;
            }

            if (((IReceiveRefundEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIReceiveRefundEvent>()).HasAnyRefundAllocatedForPurchase((IUnitOfWork)ds, purchaseEvent.Id))
            {
                return true;
            }

            return false;
        }

        protected internal override IEnumerable<IPurchaseEvent> InsertItems(IEnumerable<IPurchaseEvent> items, out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings)
        {
            // Authorization runs before any transaction or session is opened.
            Authorize();

            IList<IPurchaseEvent> results = new List<IPurchaseEvent>();
            using (var scope = new HuxleyTransactionScope(((ICompanyFile)CompanyFile).Connection as VALNEVIK.Huxley.Services.API.Core.ISAPIConnection))
            {
                // Perform all the inserts to ensure all the inserts have taken place, then attempt to save
                // if a validation error occurs, then the scope can be rolled back
                PerformInsertItems(items, out validationResults, results, ignoreWarnings);

                // With ignoreWarnings set, error results do not stop the scope from completing.
                if (!ignoreWarnings)
                {
                    if (validationResults.Any(x => x.Severity == Severity.Error))
                    {
                        return Enumerable.Empty<IPurchaseEvent>();
                    }
                }

                scope.Complete();
            }

            // Loaded hooks run only after the scope is disposed, and only for items that are
            // BusinessObject instances.
            foreach (var r in results)
            {
                (r as BusinessObject)?.InvokeOnLoaded();
            }

            return results;
        }

        private void PerformInsertItems(IEnumerable<IPurchaseEvent> items, out IEnumerable<IValidationResult> validationResults, IList<IPurchaseEvent> insertedItems, bool ignoreWarnings)
        {
            // Results from every item are gathered into one list, so one failing item does not
            // stop the rest from being inserted.
            List<IValidationResult> results = new List<IValidationResult>();
            validationResults = results;

            using (var session = CompanyFile.GetSummaryDataSession(false))
            {
                foreach (var item in items)
                {
                    var result = InsertItem(session, item, true, out var errors, ignoreWarnings, true);
                    if (errors != null)
                    {
                        results.AddRange(errors);
                    }

                    // A null result means the item was not inserted, so no payments are moved for
                    // it.
                    if (result != null)
                    {
                        insertedItems.Add(result);
                    }
                }

                // The inserts are submitted first so the purchases are saved before payments are
                // moved against them; the second submit saves those moves.
                session.SubmitChanges();

                foreach (var insertedItem in insertedItems)
                {
                    MovePaymentsAgainstPurchase(session, (ISAPIPurchaseEvent)insertedItem);
                }

                session.SubmitChanges();
            }
        }
    }
}
