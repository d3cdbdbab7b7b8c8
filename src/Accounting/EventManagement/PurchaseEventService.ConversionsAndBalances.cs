/*
 * Builds purchase bills from existing orders and quotes, checks whether a bill may be edited or
 * deleted financially, and records the knock-on effects on supplier cards and bill closing dates.
 * Conversion starts from the repository's copy of the source document, then reworks each item line
 * inside a summary data session: amounts are rederived from unit prices, discount and exchange
 * rate, and the posting account (plus, for quotes, the receiving location) is filled in. The edit
 * and delete checks call the base rules first and then look for the bill in a bank deposit through
 * the cash-receipt repository. The update helpers each create a card or register service from the
 * company file per call and forward the work; the date-closed wrappers first reload the bill by id
 * and do nothing when none is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.ValueObjects;
using VALNEVIK.Huxley.Services.Entities;
using VALNEVIK.Huxley.Utilities;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    public partial class PurchaseEventService :
        InventoryBaseTransferEventManagementService<IPurchaseEvent, ISAPIPurchaseEvent, IPurchaseEventItemLine>,
        ISAPIPurchaseEventService,
        IIntPurchaseEventService
    {
        public ISAPIPurchaseEvent GetPurchaseEvent(IDataSession dataSession, ISAPIPurchaseQuote purchaseQuote)
        {
            return PurchaseEventRepository.GetPurchaseEvent(purchaseQuote);
        }

        public IPurchaseEvent GetPurchaseEvent(IPurchaseOrder purchaseOrder)
        {
            // Converts from an order: the repository supplies the draft bill, and the rest of the
            // method recalculates every item line so its amounts agree with its unit price,
            // discount and tax mode.
            ISAPIPurchaseEvent purchaseEvent = PurchaseEventRepository.GetPurchaseEvent((ISAPIPurchaseOrder) purchaseOrder);

            using (IUnitOfWork dataSession = CompanyFile.GetSummaryDataSession(true))
            {
                // All tax codes are loaded once and looked up by id for each line; an id missing
                // from this dictionary makes the indexer throw KeyNotFoundException.
                Dictionary<int, ITaxCode> taxCodesById =
                    TaxCodeRepository.GetAllItems(dataSession, false).ToDictionary(a => a.Id, a => (ITaxCode) a);

                List<IPurchaseEventItemLine> itemLines = purchaseEvent.Lines.OfType<IPurchaseEventItemLine>().ToList();

                // Distinct item ids let one batched query fetch all items, and the query is
                // skipped entirely when no line references an item.
                List<int> itemIds = itemLines.Where(a => a.ItemId.HasValue).Select(a => a.ItemId.Value).Distinct().ToList();
                List<ISAPIItem> items = itemIds.Any() ? ItemRepository.GetMultipleItemsById(dataSession, itemIds).ToList() : new List<ISAPIItem>();

                PropertyObject isTaxInclusiveOnScreenProperty;
                purchaseEvent.Properties.TryGetValue(EventPropertyKeys.IsTaxInclusiveOnScreen, out isTaxInclusiveOnScreenProperty);
                // A missing property counts as tax exclusive, so only a stored value that converts
                // to true selects the inclusive branch.
                bool isTaxInclusiveOnScreen = isTaxInclusiveOnScreenProperty != null && isTaxInclusiveOnScreenProperty.ToBoolOrDefault();

                foreach (IPurchaseEventItemLine itemLine in itemLines)
                {
                    decimal taxExclusiveDomesticUnitPrice;
                    decimal taxExclusiveForeignUnitPrice;

                    if (isTaxInclusiveOnScreen)
                    {
                        // Line total from the inclusive unit price, falling back to the exclusive
                        // price when none is set. Example: count 2, price 55, discount 10 gives 2
                        // × 55 × 0.9 = 99.00 after rounding to cents.
                        taxExclusiveDomesticUnitPrice =
                            itemLine.UnitCount * itemLine.UnitAmountInclusive.GetValueOrDefault(itemLine.UnitAmount.Value) * (1 - (itemLine.PercentDiscount / 100));
                        taxExclusiveDomesticUnitPrice = RoundingUtility.Round(taxExclusiveDomesticUnitPrice, 2);

                        // The foreign total is computed the same way but stays 0 for a purchase in
                        // the home currency.
                        taxExclusiveForeignUnitPrice = purchaseEvent.IsForeignPurchase
                                                   ? RoundingUtility.Round(
                                                       itemLine.UnitCount *
                                                       itemLine.UnitAmountInclusiveForeign.GetValueOrDefault(itemLine.UnitAmountForeign.GetValueOrDefault()) * (1 - (itemLine.PercentDiscount / 100)), 2)
                                                   : 0;
                        // With a tax transaction the chosen total goes to SetTaxLocally, foreign
                        // when the purchase is foreign; without one the amounts are written
                        // directly below.
                        if (itemLine.TaxTransaction != null)
                        {
                            SetTaxLocally(purchaseEvent, purchaseEvent.Lines.IndexOf(itemLine), taxCodesById[itemLine.TaxTransaction.TaxCodeId], purchaseEvent.IsForeignPurchase ? taxExclusiveForeignUnitPrice : taxExclusiveDomesticUnitPrice, taxCodesById, false);
                        }
                        else
                        {
                            if (purchaseEvent.IsForeignPurchase)
                            {
                                itemLine.AmountForeign = taxExclusiveForeignUnitPrice;
                                // The home amount is the foreign amount divided by the exchange
                                // rate, treated as 1 when absent. Example: 110.00 at rate 1.1
                                // gives 100.00.
                                itemLine.Amount.Value = RoundingUtility.Round(taxExclusiveForeignUnitPrice / purchaseEvent.CurrencyExchangeRate.GetValueOrDefault(1), 2);
                            }
                            else
                            {
                                itemLine.Amount.Value = taxExclusiveDomesticUnitPrice;
                            }
                        }

                        // Unit prices are worked back from the stored amount, so a zero count is
                        // skipped to avoid dividing by zero.
                        if (itemLine.UnitCount != decimal.Zero)
                        {
                            if (purchaseEvent.IsForeignPurchase)
                            {
                                // Reverses the discount: amount / count / (1 − discount/100), kept
                                // to six decimals. Example: 90 / 2 / 0.9 = 50. A 100% discount
                                // would divide by zero, so the unit price becomes 0 instead.
                                itemLine.UnitAmountForeign = itemLine.PercentDiscount == 100 ? 0 : RoundingUtility.Round(itemLine.AmountForeign.GetValueOrDefault()/itemLine.UnitCount/(1 - (itemLine.PercentDiscount/100)), 6);
                                itemLine.UnitAmount.Value = RoundingUtility.Round(itemLine.UnitAmountForeign.GetValueOrDefault()/purchaseEvent.CurrencyExchangeRate.GetValueOrDefault(1), 6);
                            }
                            else
                            {
                                itemLine.UnitAmount.Value = itemLine.PercentDiscount == 100 ? 0 : RoundingUtility.Round(itemLine.Amount.Value / itemLine.UnitCount / (1 - (itemLine.PercentDiscount / 100)), 6);
                            }
                        }
                    }
                    else
                    {
                        if (purchaseEvent.IsForeignPurchase)
                        {
                            // Exclusive mode: the foreign total is count × foreign unit price × (1
                            // − discount/100) rounded to cents, and the home total is derived from
                            // it by the exchange rate.
                            itemLine.AmountForeign = RoundingUtility.Round(itemLine.UnitCount*itemLine.UnitAmountForeign.GetValueOrDefault() * (1 - (itemLine.PercentDiscount / 100)), 2);
                            itemLine.Amount.Value = RoundingUtility.Round(itemLine.AmountForeign.GetValueOrDefault()/purchaseEvent.CurrencyExchangeRate.GetValueOrDefault(1), 2);
                        }
                        else
                        {
                            itemLine.Amount.Value = RoundingUtility.Round(itemLine.UnitCount*itemLine.UnitAmount.Value * (1 - (itemLine.PercentDiscount / 100)), 2);
                        }
                        // Inclusive unit prices are cleared so the line holds only exclusive
                        // pricing once recalculated.
                        itemLine.UnitAmountInclusive = null;
                        itemLine.UnitAmountInclusiveForeign = null;

                        if (itemLine.TaxTransaction != null)
                        {
                            SetTaxLocally(purchaseEvent, purchaseEvent.Lines.IndexOf(itemLine), taxCodesById[itemLine.TaxTransaction.TaxCodeId], taxCodesById, false);
                        }
                    }

                    if (itemLine.ItemId.HasValue)
                    {
                        // Uses the batch loaded earlier rather than querying per line; an item not
                        // found there leaves the account unchanged.
                        ISAPIItem item = items.FirstOrDefault(a => a.Id == itemLine.ItemId.Value);

                        if (item != null)
                        {
                            itemLine.AccountId = GetItemPurchaseAccountId(item);
                        }
                    }
                }
            }

            IIntCompanyPreferences preferences = (IIntCompanyPreferences)CompanyPreferencesService.GetPreferences();
            // The source's EventId is carried over only when the company links quotes to orders;
            // otherwise it is cleared.
            purchaseEvent.EventId = preferences.LinkQuoteToPO ? purchaseOrder.EventId : null;
            return purchaseEvent;
        }

        /// <summary>
        /// Quote conversion returns null when the repository builds no bill, before any preferences
        /// or lines are touched.
        /// </summary>
        public IPurchaseEvent GetPurchaseEvent(IPurchaseQuote purchaseQuote)
        {
            IPurchaseEvent purchaseEvent = PurchaseEventRepository.GetPurchaseEvent((ISAPIPurchaseQuote) purchaseQuote);
            if (purchaseEvent == null)
            {
                return null;
            }

            IIntCompanyPreferences preferences = (IIntCompanyPreferences) CompanyPreferencesService.GetPreferences();
            // The bill's taxable-payments flag is taken from the supplier card only when the
            // company uses taxable payments reporting and the quote has a card.
            if (preferences.TaxablePaymentsReporting.GetValueOrDefault())
            {
                if (purchaseQuote.CardId != null)
                {
                    ISAPICardService cardService = Application.CreateService<ISAPICardService>(CompanyFile);
                    purchaseEvent.TaxablePaymentsReporting = cardService.IsTaxablePaymentsReporting(purchaseQuote.CardId.Value);
                }
            }

            if (purchaseEvent.Lines != null)
            {
                using (IUnitOfWork dataSession = CompanyFile.GetSummaryDataSession(true))
                {
                    int? defaultLocationId = LocationRepository.GetDefaultLocation(dataSession).Id;
                    // The location count decides where inventoried lines without a location are
                    // received: with more than one location the item's default receive location is
                    // used, otherwise the company default.
                    bool moreThanOneLocation = CompanyFile.RepositoryFactory.GetRepository<ISAPILocation>().ItemCount(dataSession) > 1;

                    foreach (IPurchaseEventItemLine itemLine in purchaseEvent.Lines.OfType<IPurchaseEventItemLine>())
                    {
                        if (itemLine.ItemId.HasValue)
                        {
                            ISAPIItem item = ItemRepository.GetItemById(dataSession, itemLine.ItemId.Value);

                            if (item != null)
                            {
                                if (item.IsInventoried)
                                {
                                    // A location already present on the line is kept.
                                    if (!itemLine.LocationId.HasValue)
                                    {
                                        itemLine.LocationId = moreThanOneLocation
                                                                  ? item.InventoriedItem.DefaultReceiveLocationId
                                                                  : defaultLocationId;
                                    }
                                }
                                itemLine.AccountId = GetItemPurchaseAccountId(item);
                            }
                        }
                    }
                }
            }

            purchaseEvent.EventId = preferences.LinkQuoteToPO ? purchaseQuote.EventId : null;
            return purchaseEvent;
        }

        /// <summary>
        /// Picks the account by precedence: asset account first, then cost of sales for inventoried
        /// items that are sold, then expense for purchased items that are not inventoried. Because
        /// &amp;&amp; binds tighter than ||, and inventoried sold items already returned, the
        /// second test only matches non-inventoried items; an inventoried, purchased, unsold item
        /// without an asset account gets null.
        /// </summary>
        private static int? GetItemPurchaseAccountId(IItem item)
        {
            if (item.AssetAccountId.HasValue)
            {
                return item.AssetAccountId;
            }

            if (item.IsInventoried && item.IsSold)
            {
                return item.CostOfSalesAccountId;
            }

            if (item.IsPurchased && !item.IsInventoried || item.IsPurchased && item.IsSold)
            {
                return item.ExpenseAccountId;
            }

            return null;
        }

        #region Validation

        /// <summary>
        /// Resolved through the company file's repository factory on every access and cast to the
        /// cash-receipt repository interface.
        /// </summary>
        private ICashReceiptEventRepository CashReceiptEventRepository
        {
            get { return (ICashReceiptEventRepository) CompanyFile.RepositoryFactory.GetRepository<ISAPICashReceiptEvent>(); }
        }

        /// <summary>
        /// The base class rules run first, and a false result there ends the check before any
        /// deposit lookup.
        /// </summary>
        public override bool EstablishIsFinanciallyEditable(IDataSession ds, IPurchaseEvent evt, bool? isIncludedInBankDeposit)
        {
            if (!base.EstablishIsFinanciallyEditable(ds, evt, isIncludedInBankDeposit))
            {
                return false;
            }

            // When the caller already knows the deposit state, that value is used and the
            // repository is not queried. A value of true makes the bill not editable here, and
            // only false passes this check.
            if(isIncludedInBankDeposit != null)
            {
                if(isIncludedInBankDeposit == true)
                {
                    return false;
                }
            }
            else if (CashReceiptEventRepository.IsIncludedInBankDeposit((IUnitOfWork) ds, (ISAPIPurchaseEvent) evt))
            {
                return false;
            }

            return true;
        }

        public override bool EstablishIsFinanciallyDeletable(IDataSession ds, IPurchaseEvent evt)
        {
            if (!base.EstablishIsFinanciallyDeletable(ds, evt))
            {
                return false;
            }

            // A new bill is not looked up in bank deposits; only a saved one can block deletion
            // this way.
            if (!evt.IsNew && CashReceiptEventRepository.IsIncludedInBankDeposit((IUnitOfWork) ds, (ISAPIPurchaseEvent) evt))
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Update Services

        private void UpdateCardBalance(IDataSession ds, int cardId, decimal amount)
        {
            // Creates a fresh balance service for each call and forwards the amount unchanged.
            Application.CreateService<ISAPICardBalanceAndHistoryService>(CompanyFile).UpdateCardBalance(ds, cardId, amount);
        }

        private void UpdateCardBalanceForeign(IDataSession ds, int cardId, int currencyId, decimal amount, decimal amountForeign)
        {
            // The foreign variant passes both the home amount and the foreign amount, together
            // with the currency id, to the balance service.
            Application.CreateService<ISAPICardBalanceAndHistoryService>(CompanyFile).UpdateCardBalanceForeign(ds, cardId, currencyId, amount, amountForeign);
        }

        private void UpdateCardHistory(IDataSession ds, int cardId, IPurchaseEvent purchaseEvent)
        {
            ISAPICardBalanceAndHistoryService cs = Application.CreateService<ISAPICardBalanceAndHistoryService>(CompanyFile);

            // History is recorded excluding freight: every freight line is subtracted from the
            // bill total. Example: 500.00 with 30.00 freight records 470.00.
            decimal amountExclusive = purchaseEvent.Amount.Value;

            foreach (IPurchaseEventFreightLine freightLine in purchaseEvent.Lines.OfType<IPurchaseEventFreightLine>())
            {
                amountExclusive -= freightLine.Amount.Value;
            }

            cs.UpdateCardTransactionHistory(ds, cardId, purchaseEvent, amountExclusive);
        }

        private void UpdateCardActivities(IDataSession ds, int cardId, decimal amount, DateTime dateOccurred)
        {
            ISAPICardRegisterService s = (ISAPICardRegisterService)Application.CreateService<ICardRegisterService>(CompanyFile);

            // The register is keyed by card, year and month of the given date, with the month
            // number cast directly to MonthsOfYear.
            ICardRegister cr = s.GetItemByKey(new CardRegisterKey(cardId, dateOccurred.Year, (MonthsOfYear)dateOccurred.Month));
            ((ISAPIDecimalRegister) cr.Register).AddActivity(amount);
            // The activity is added in memory and then persisted through Update; without this call
            // the change would not be stored.
            s.Update(cr);
        }

        public void UpdateSupplierAverageDaysToPay(IDataSession ds, int id, ClosedVoucherUpdateType closedSaleUpdate, DateTime dateClosed)
        {
            // The bill is loaded by id, and an id with no bill does nothing.
            var purchaseEvent = (ISAPIPurchaseEvent) GetItemById(ds, id);

            if (purchaseEvent != null)
            {
                UpdateSupplierAverageDaysToPayImpl(ds, purchaseEvent, closedSaleUpdate, dateClosed);
            }
        }

        private void UpdateSupplierAverageDaysToPayImpl(IDataSession ds, ISAPIPurchaseEvent purchaseEvent, ClosedVoucherUpdateType closedSaleUpdate, DateTime dateClosed)
        {
            // The supplier's average is updated only when the bill is closed or overpaid; an open
            // bill that is not overpaid is left alone.
            if (!purchaseEvent.IsOpen || purchaseEvent.IsOverpaid)
            {
                UpdateSupplierAverageDaysToPay(ds, purchaseEvent, closedSaleUpdate, dateClosed);
            }
        }

        public void SetDateClosedForDebitPurchase(IDataSession ds, int id)
        {
            var purchaseEvent = (ISAPIPurchaseEvent) GetItemById(ds, id);

            if (purchaseEvent != null)
            {
                // A debit purchase closes on its own date and with no payment id.
                SetDateClosed(ds, purchaseEvent, purchaseEvent.DateOccurred, null);
            }
        }

        public void SetDateClosedForNewPayment(IDataSession ds, int id, IBaseTransferEvent paymentEvent)
        {
            var purchaseEvent = (ISAPIPurchaseEvent) GetItemById(ds, id);

            if (purchaseEvent != null)
            {
                SetDateClosedForNewPayment(ds, purchaseEvent, paymentEvent);
            }
        }

        private void SetDateClosedForNewPayment(IDataSession ds, ISAPIPurchaseEvent purchaseEvent, IBaseTransferEvent paymentEvent)
        {
            // The payment's date becomes the closing date and its id is recorded with it.
            SetDateClosed(ds, purchaseEvent, paymentEvent.DateOccurred, paymentEvent.Id);
        }

        public void SetDateClosedForDeletedPayment(IDataSession ds, int id)
        {
            var purchaseEvent = (ISAPIPurchaseEvent)GetItemById(ds, id);

            if (purchaseEvent != null)
            {
                SetDateClosedForDeletedPayment(ds, purchaseEvent);
            }
        }

        private void SetDateClosedForDeletedPayment(IDataSession ds, ISAPIPurchaseEvent purchaseEvent)
        {
            // After a payment is deleted, SetDateClosed is called with neither a date nor a
            // payment id.
            SetDateClosed(ds, purchaseEvent, null, null);
        }

        #endregion
    }
}
