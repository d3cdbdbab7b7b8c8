namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    #region Using Directives

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Entities.Lines;
    using VALNEVIK.Huxley.API.Services.Accounting;
    using VALNEVIK.Huxley.API.Services.Core;
    using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
    using VALNEVIK.Huxley.BusinessLayer.Core;
    using VALNEVIK.Huxley.BusinessLayer.Entities;
    using VALNEVIK.Huxley.BusinessLayer.Utilities;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Services.API.EntityServices;
    using VALNEVIK.Huxley.Services.API.Events;
    using VALNEVIK.Huxley.Services.API.OrderQuotes;

    #endregion // Using Directives

    /// <summary>
    /// This service is used to manage the flow of Sale Event records both in and out of
    /// the Huxley Sale Event Service.
    /// </summary>
    public partial class SaleEventService : InventoryBaseTransferEventManagementService<ISaleEvent, ISAPISaleEvent, ISaleEventItemLine>, ISAPISaleEventService
    {
        #region Methods

        #region Data Accessors

        /// <summary>
        /// Custom event handling when updating business events.
        /// </summary>
        /// <param name="ds">The data session.</param>
        /// <param name="editedEvent">The edited event.</param>
        protected override void OnUpdateEvent(IDataSession ds, ISaleEvent editedEvent)
        {
            // Remainders are distributed across the financial lines before anything reads the line
            // amounts, so balances and activities below see the adjusted figures.
            DistributeRemainderHelper.DistributeRemainders(editedEvent.Lines.OfType<SaleEventFinancialLine>(), editedEvent);
            var sEvent = (ISAPISaleEvent)editedEvent;
            SetNullInclusiveUnitAmounts(sEvent);

            // Check if there are any payments against the invoice
            var hasPayments = (sEvent.PaidToDate.Value != decimal.Zero);

            // Check to see whether this business event has been switched from being Closed or Overpaid to Open
            var isSwitchedToOpen = sEvent.FirstLoadedInclusiveAmount.Value < sEvent.PaidToDate.Value;

            // If there is an activity transaction associated with this event that needs to be updated.
            if (editedEvent.ActivityTransactionId.HasValue)
            {
                var activityTransactionService = this.CompanyFile.Application.CreateService<ISAPIActivityTransactionService>(this.CompanyFile);

                // Pull out the current activity transaction entry, to retrieve the total cost.
                var currentActivityTransaction = activityTransactionService.GetItemById(ds, Convert.ToInt32(sEvent.ActivityTransactionId));
                var newActivityTransaction = activityTransactionService.GetNewItem();

                foreach (var newTimeLine in editedEvent.Lines.OfType<ISaleEventTimeBillingLine>())
                {
                    if (newTimeLine.ActivityId != null)
                    {
                        // Reset for every time line, so a line with no remaining entry on the
                        // current transaction carries a cost of zero.
                        int existingCost = 0;
                        if (currentActivityTransaction.Lines.Any())
                        {
                            // there will only ever be 1 line per activity transaction, but we should return the first result available.
                            existingCost = Convert.ToInt32(currentActivityTransaction.Lines.FirstOrDefault().CostOfSaleAmount);
                            // Removing the consumed line means the next time line takes the
                            // following existing cost; costs pair with time lines by position.
                            currentActivityTransaction.Lines.RemoveAt(0);
                        }

                        // Create a new line item.
                        var lineItem = activityTransactionService.GetNewLine((int)newTimeLine.ActivityId,
                                                                           newTimeLine.UnitCount,
                                                                           newTimeLine.Amount.Value,
                                                                           existingCost);

                        // Add the line item to the Activity Transaction.
                        newActivityTransaction.Lines.Add(lineItem);
                    }
                }

                // The activity transaction is saved in its own session and submitted before the
                // base update, so the new transaction id exists when it is written back onto the
                // event.
                using (var transactionUnitOfWork = this.CompanyFile.GetSummaryDataSession(false))
                {
                    newActivityTransaction.ActivityTransactionDate = editedEvent.DateOccurred;

                    // Update the Activity Transaction with the information collected above.
                    activityTransactionService.UpdateHistory(transactionUnitOfWork, newActivityTransaction, (int)editedEvent.ActivityTransactionId, false);
                    // The updated history is inserted as a new transaction, so the event ends up
                    // pointing at a different id from the one it was loaded with.
                    var saleActivityTransaction = activityTransactionService.InsertItem(transactionUnitOfWork, newActivityTransaction, true);

                    transactionUnitOfWork.SubmitChanges();
                    editedEvent.ActivityTransactionId = saleActivityTransaction.Id;
                }
            }

            // Do the base save on the Business Event
            base.OnUpdateEvent(ds, editedEvent);

            // Update the Foreign Card Balance.
            this.UpdateForeignCardBalance(ds, sEvent);

            // Check if the event amount has been changed
            if (sEvent.FirstLoadedInclusiveAmount.Value != sEvent.InclusiveAmount.Value)
            {
                // Update the Card Balance
                if (sEvent.CardId != null)
                    this.UpdateCardBalance(ds, sEvent.CardId.Value, -sEvent.FirstLoadedInclusiveAmount.Value + sEvent.InclusiveAmount.Value);

                // Updated the Date Closed field and the Customer Average Time to Pay field (Days) if needed.
                if (isSwitchedToOpen && !sEvent.IsOpen)
                {
                    // Reached only when the loaded amount was below the amount paid and the edit
                    // leaves the invoice not open, so the voucher is counted as closed on the
                    // invoice date.
                    this.UpdateCustomerAverageDaysToPay(ds, sEvent, ClosedVoucherUpdateType.Add);
                    this.SetDateClosed(ds, sEvent, sEvent.DateOccurred);
                }
                else if (isSwitchedToOpen && !sEvent.IsOverpaid)
                {
                    this.UpdateCustomerAverageDaysToPay(ds, sEvent, ClosedVoucherUpdateType.Remove);
                }
                else
                {
                    // No payments and overpaid means the new total is at or below zero, so the
                    // invoice counts as closed without a payment date.
                    if (!hasPayments && sEvent.IsOverpaid)
                    {
                        this.UpdateCustomerAverageDaysToPay(ds, sEvent, ClosedVoucherUpdateType.Add);
                        this.SetDateClosed(ds, sEvent, null);
                    }
                    else if (!hasPayments && sEvent.IsOpen)
                    {
                        this.UpdateCustomerAverageDaysToPay(ds, sEvent, ClosedVoucherUpdateType.Remove);
                        this.SetDateClosed(ds, sEvent, null);
                    }
                    else if (hasPayments && !isSwitchedToOpen && editedEvent.IsOverpaid)
                    {
                        this.UpdateCustomerAverageDaysToPay(ds, sEvent, closedSaleUpdate: ClosedVoucherUpdateType.Edit);
                    }
                    else if (hasPayments && !isSwitchedToOpen && !editedEvent.IsOpen)
                    {
                        this.UpdateCustomerAverageDaysToPay(ds, sEvent, closedSaleUpdate: ClosedVoucherUpdateType.Edit);
                        // A paid invoice that is closed after the edit takes its closing date from
                        // its latest payment, not from its own date.
                        DateTime lastSalePaymentDate = this.GetLastSalePaymentDate(ds, sEvent);
                        this.SetDateClosed(ds, sEvent, lastSalePaymentDate);
                    }
                }
            }
            else if (sEvent.FirstLoadedDateOccurred != sEvent.DateOccurred && (!hasPayments || isSwitchedToOpen))
            {
                // If the customer Average Time to Pay (Days) needs to be updated due to a date change of this business event.
                this.UpdateCustomerAverageDaysToPay(ds, sEvent, ClosedVoucherUpdateType.Add);
            }

            // Update the current card
            if (sEvent.FirstLoadedDateOccurred != sEvent.DateOccurred ||
                !sEvent.FirstLoadedAmount.Equals(sEvent.Amount) ||
                sEvent.FirstLoadedFreightAmount != sEvent.FreightAmount ||
                sEvent.FirstLoadedSalesPersonId != sEvent.SalesPersonId)
            {
                // Remove old card activities
                if (sEvent.FirstLoadedSalesPersonId != null)
                    this.UpdateCardActivities(ds, (int)sEvent.FirstLoadedSalesPersonId, -(sEvent.FirstLoadedAmount.Value - sEvent.FirstLoadedFreightAmount), sEvent.FirstLoadedDateOccurred);

                // Add the current sales person's card activities.
                if (sEvent.SalesPersonId.HasValue)
                    this.UpdateCardActivities(ds, (int)sEvent.SalesPersonId, sEvent.Amount.Value - sEvent.FreightAmount, sEvent.DateOccurred);

                // Update customer with delta
                if (sEvent.CardId.HasValue)
                {
                    // Remove old card activities
                    this.UpdateCardActivities(ds, (int)sEvent.CardId, -(sEvent.FirstLoadedAmount.Value - sEvent.FirstLoadedFreightAmount), sEvent.FirstLoadedDateOccurred);
                    // Freight is left out of card activities. An amount of 250 with 20 freight
                    // records 230.
                    this.UpdateCardActivities(ds, (int)sEvent.CardId, sEvent.Amount.Value - sEvent.FreightAmount, sEvent.DateOccurred);

                    //  AR History
                    this.UpdateCardHistory(ds, (int)sEvent.CardId, sEvent);
                }
            }
        }

        /// <summary>
        /// Updates the foreign card balance if available.
        /// </summary>
        /// <param name="ds">The data session.</param>
        /// <param name="saleEvent">The sale event.</param>
        private void UpdateForeignCardBalance(IDataSession ds, ISAPISaleEvent saleEvent)
        {
            if (saleEvent.CardId == null)
                return;

            bool isForeignInvoice = (saleEvent.AmountForeign != null && saleEvent.ForeignCurrencyId != null);

            if (saleEvent.FirstLoadedCurrencyId != null)
            {
                // A change of currency reverses the whole old foreign balance. The new balance is
                // added only when the invoice is still foreign, and the delta path below is
                // skipped.
                if (saleEvent.FirstLoadedCurrencyId != saleEvent.ForeignCurrencyId)
                {
                    this.UpdateCardBalanceForeign(ds, (int)saleEvent.CardId, (int)saleEvent.FirstLoadedCurrencyId, -saleEvent.FirstLoadedInclusiveAmount.Value, -saleEvent.FirstLoadedInclusiveAmountForeign);
                    if (isForeignInvoice)
                        this.UpdateCardBalanceForeign(ds, (int)saleEvent.CardId, (int)saleEvent.ForeignCurrencyId, saleEvent.InclusiveAmount.Value, saleEvent.InclusiveAmountForeign);

                    return;
                }
            }

            // The same currency, or one newly set, takes the delta path. When the currency was
            // first set here, the first-loaded foreign amounts are taken as the starting point of
            // the delta.
            if (isForeignInvoice &&
                 (saleEvent.FirstLoadedAmountForeign != saleEvent.AmountForeign.Value || saleEvent.FirstLoadedAmount.Value != saleEvent.Amount.Value))
            {
                this.UpdateCardBalanceForeign(ds,
                                             (int)saleEvent.CardId,
                                             (int)saleEvent.ForeignCurrencyId,
                                             saleEvent.InclusiveAmount.Value - saleEvent.FirstLoadedInclusiveAmount.Value,
                                             saleEvent.InclusiveAmountForeign - saleEvent.FirstLoadedInclusiveAmountForeign);
            }
        }

        protected override void OnAfterItemsUpdateSubmitted(IEnumerable<ISaleEvent> items)
        {
            // Runs after the update has been submitted, so listeners see saved invoices.
            this.CompanyFile.Application.CreateService<IPopeyeNotificationService>(this.CompanyFile).DispatchInvoicesEvent(items, "InvoicesUpdated");
        }

        protected override void OnAfterItemsDeleteSubmitted(IEnumerable<ISaleEvent> items)
        {
            this.CompanyFile.Application.CreateService<IPopeyeNotificationService>(this.CompanyFile).DispatchInvoicesEvent(items, "InvoicesDeleted");
        }

        public ISaleEvent GetSaleEvent(ISaleOrder saleOrder)
        {
            return this.SaleEventRepository.GetSaleEvent((ISAPISaleOrder)saleOrder);
        }

        public ISaleEvent GetSaleEvent(ISaleQuote saleQuote)
        {
            // A quote sale gets a location on inventoried lines without one. With one location the
            // default location is used, otherwise the item's default sell location.
            var eventItem = this.SaleEventRepository.GetSaleEvent((ISAPISaleQuote)saleQuote);

            var locationRepository = (ILocationRepository)this.CompanyFile.RepositoryFactory.GetRepository<ISAPILocation>();

            if (eventItem != null && eventItem.Lines != null)
            {
                using (var ds = this.CompanyFile.GetSummaryDataSession(true))
                {
                    // More than one location switches lines from the company default to the item's
                    // own default sell location.
                    var isMultiLocation = locationRepository.ItemCount(ds) > 1;

                    foreach (var saleEventItemLine in eventItem.Lines.OfType<ISaleEventItemLine>())
                    {
                        if (saleEventItemLine.ItemId.HasValue)
                        {
                            var item = this.ItemRepository.GetItemById(ds, saleEventItemLine.ItemId.Value);
                            if (item != null && item.IsInventoried)
                            {
                                if (!saleEventItemLine.LocationId.HasValue)
                                {
                                    saleEventItemLine.LocationId = !isMultiLocation ? this.LocationRepository.GetDefaultLocation(ds).Id : item.InventoriedItem.DefaultSellLocationId;
                                }
                            }
                        }
                    }
                }
            }

            // This runs even when the repository returns null, so eventItem is checked before it
            // is set.
            var preferences = (IIntCompanyPreferences)this.CompanyPreferencesService.GetPreferences();
            // The quote's event link is kept only when the preference links quotes to invoices.
            if (eventItem != null)
                eventItem.EventId = preferences.LinkQuoteToInvoice ? saleQuote.EventId : null;
            return eventItem;
        }

        #endregion Data Accessors

        #region Specific Methods

        public override ISaleEvent GetReversal(ISaleEvent originalEvent)
        {
            var eventItem = (ISAPISaleEvent)base.GetReversal(originalEvent);

            // A reversal starts unpaid and undeposited, so no payment or deposit state is copied
            // from the original.
            eventItem.PaidToDate.Value = decimal.Zero;
            eventItem.PaidToDateForeign = decimal.Zero;

            eventItem.ReversalBusinessEventId = originalEvent.Id;
            eventItem.IsDeposited = false;

            // Source order and quote are cleared so the reversal is not treated as created from
            // them.
            eventItem.SourceSaleOrderId = null;
            eventItem.SourceSaleQuoteId = null;

            return eventItem;
        }

        /// <summary>
        /// Calculates the tax amounts for discounts with Tax Inclusive setting - Local Tax only
        /// </summary>
        private ISAPISaleEvent AddDiscountLinesToSaleEvent(decimal ratioDiscount, int? discountAccountId, ISaleEvent originalSale, ISAPISaleEvent discountEvent)
        {
            if (originalSale == null) throw new ArgumentNullException("originalSale");
            if (discountEvent == null) throw new ArgumentNullException("discountEvent");

            // --> Loop for financial and historical lines:
            var financialLines = originalSale.Lines.OfType<ISaleEventFinancialLine>().ToList();
            var historicalLines = originalSale.Lines.OfType<ISaleEventHistoricalLine>().ToList();

            // Financial and historical lines are discounted separately. An empty group is skipped,
            // so a sale that has only one kind adds lines of that kind only.
            if (financialLines.Any()) CalculateDiscounts(ratioDiscount, discountAccountId, originalSale, discountEvent, financialLines);
            if (historicalLines.Any()) CalculateDiscounts(ratioDiscount, discountAccountId, originalSale, discountEvent, historicalLines);

            return discountEvent;
        }

        /// <summary>
        /// Gets the Tax Codes from the financial lines' tax transactions.
        /// </summary>
        /// <typeparam name="T">The financial line type.</typeparam>
        /// <param name="financialLines">The financial lines.</param>
        /// <returns>List of Tax Codes</returns>
        private IDictionary<int, ITaxCode> GetFinancialLinesTaxCode<T>(IEnumerable<T> financialLines) where T : IFinancialLineBase
        {
            // Only lines with a tax transaction contribute, and each code is loaded once. When no
            // line has one, an empty dictionary is returned without opening a session.
            var taxCodes =
                financialLines.Where(t => t.TaxTransaction != null)
                            .Select(t => t.TaxTransaction.TaxCodeId)
                            .Distinct();

            IDictionary<int, ITaxCode> codes = new Dictionary<int, ITaxCode>();

            if (taxCodes.Any())
            {
                using (var unitOfWork = this.CompanyFile.GetSummaryDataSession(true))
                {
                    codes = this.TaxCodeRepository.GetItemsById(unitOfWork, taxCodes).ToDictionary(key => key.Id, value => value);
                }
            }

            return codes;
        }

        #endregion Specific Methods

        #endregion Methods
    }
}
