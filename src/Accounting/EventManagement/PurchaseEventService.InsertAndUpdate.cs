/*
 * Posts side effects when a purchase event is inserted or edited: balancing line remainders,
 * filling in missing tax-inclusive unit prices, and adjusting the card's local and foreign
 * balances, activity totals and history. It also updates the supplier's average days to pay and
 * the closed date, and reschedules any recurring template the purchase came from. Insert and
 * update both call the base service and then run their own card and supplier updates. On insert,
 * missing inclusive unit amounts are filled after the base insert. On update, they are filled
 * before it, and the paid and loaded amounts are read before it too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.CoreServices.SDK.BusinessLogic.Entities;

using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories.Inventory;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories.Inventory.Criteria;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities.Inventory;
using VALNEVIK.Huxley.BusinessLayer.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.BusinessLayer.Validator.Inventory;
using VALNEVIK.Huxley.BusinessLayer.Validator.Transaction;
using VALNEVIK.Huxley.Core.Inventory.CardHistory;
using VALNEVIK.Huxley.Core.Spending;
using VALNEVIK.Huxley.Core.Transaction;
using VALNEVIK.Huxley.Core.Transaction.Transfer;
using VALNEVIK.Huxley.DataAccessLayer.DAL.Inventory;
using VALNEVIK.Huxley.DataAccessLayer.DAL.Validation;
using VALNEVIK.Huxley.DataAccessLayer.Factories.Procedure.Inventory;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.ActivityLog;
using VALNEVIK.Huxley.Services.API.CompanyFileSearch;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.EntityServices.Inventory;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using VALNEVIK.Huxley.Services.API.EventManagement;
using VALNEVIK.Huxley.Services.API.EventServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Model.EntityServices;
using VALNEVIK.Huxley.Services.API.Rules;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Utilities;
using CollectionTransactionSearcher = VALNEVIK.Huxley.Core.Transaction.CollectionTransactionSearcher;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    public partial class PurchaseEventService : InventoryBaseTransferEventManagementService<IPurchaseEvent, ISAPIPurchaseEvent, IPurchaseEventItemLine>, ISAPIPurchaseEventService
    {
        #region InsertEvent

        /// <summary>
        /// Non-reversal events spread rounding remainders across their financial lines before
        /// anything else. The card is then charged the full inclusive amount, while activities are
        /// charged only the amount net of freight. The supplier's payment statistics are touched
        /// only when the event is already overpaid at insert.
        /// </summary>
        protected override void OnInsertEvent(IDataSession ds, IPurchaseEvent eventToInsert)
        {
            if (!eventToInsert.IsReversal)
            {
                DistributeRemainderHelper.DistributeRemainders(eventToInsert.Lines.OfType<PurchaseEventFinancialLine>(), eventToInsert);
            }

            // The rest of the method reads card, currency and freight data that exist only on the
            // SAPI view of the event.
            ISAPIPurchaseEvent purchaseEvent = (ISAPIPurchaseEvent)eventToInsert;

            base.OnInsertEvent(ds, purchaseEvent);
            SetNullInclusiveUnitAmounts(purchaseEvent);

            if (purchaseEvent.CardId.HasValue)
            {
                // InclusiveAmount, and Amount on the activity call below, are dereferenced with
                // .Value whenever a card is set, so both must be present in that case.
                UpdateCardBalance(ds, purchaseEvent.CardId.Value, purchaseEvent.InclusiveAmount.Value);
                if (purchaseEvent.ForeignCurrencyId.HasValue)
                {
                    UpdateCardBalanceForeign(ds, purchaseEvent.CardId.Value, purchaseEvent.ForeignCurrencyId.Value, purchaseEvent.InclusiveAmount.Value, purchaseEvent.InclusiveAmountForeign);
                }
                UpdateCardActivities(ds, purchaseEvent.CardId.Value, purchaseEvent.Amount.Value - purchaseEvent.FreightAmount, purchaseEvent.DateOccurred);
                UpdateCardHistory(ds, purchaseEvent.CardId.Value, purchaseEvent);
            }

            if (purchaseEvent.IsOverpaid)
            {
                UpdateSupplierAverageDaysToPay(ds, purchaseEvent, ClosedVoucherUpdateType.All);
            }

            UpdateSourceOrder(purchaseEvent);
            UpdatingOriginatingQuote(ds, purchaseEvent);

            UpdatePurchaseTemplate(ds, eventToInsert);
        }

        /// <summary>
        /// Does nothing unless the event came from a template. Pass false for
        /// updateSourceTemplateIfRequired to leave the template's content unchanged and still move
        /// every schedule built on that template to the event's date.
        /// </summary>
        public void UpdatePurchaseTemplate(IDataSession ds, IPurchaseEvent purchaseEvent, bool updateSourceTemplateIfRequired = true)
        {
            if (!purchaseEvent.SourceTemplateId.HasValue)
            {
                return;
            }

            if (updateSourceTemplateIfRequired)
            {
                ((ISAPIPurchaseEventTemplateService)Application.CreateService<IPurchaseEventTemplateService>(CompanyFile)).Save2Template(ds, (ISAPIPurchaseEvent)purchaseEvent);
            }

            var purchaseEventTemplateId = purchaseEvent.SourceTemplateId.Value;
            // Collects every periodic schedule that creates purchases from this template, so that
            // all of them are rescheduled together.
            var schduleIds = ((ISAPICreatePurchaseEventFromTemplateActionService)Application.CreateService<ICreatePurchaseEventFromTemplateActionService>(CompanyFile)).GetSchedulesByTemplateId(ds, purchaseEventTemplateId);

            ((ISAPIPeriodicScheduleService)Application.CreateService<IPeriodicScheduleService>(CompanyFile)).Reschedule(ds, schduleIds, purchaseEvent.DateOccurred);
        }

        /// <summary>
        /// Fills in a tax-inclusive unit price on lines that lack one. It works it back from the
        /// line total plus tax, divided by the unit count and grossed up for the discount. For
        /// example, amount 90, tax 9, 3 units and 10% discount give 99 / 3 / 0.9 = 36.666….
        /// </summary>
        private static void SetNullInclusiveUnitAmounts(IPurchaseEvent purchaseEvent)
        {

            var itemLines = purchaseEvent.Lines.OfType<IPurchaseEventItemLine>();
            var isForeignCurrency = purchaseEvent.ForeignCurrencyId != null;
            // A missing exchange rate is treated as 1, so the local amount equals the foreign
            // amount.
            var exchangeRate = purchaseEvent.CurrencyExchangeRate ?? 1;
            foreach (var itemLine in itemLines)
            {
                // Only a null value counts as missing here, so an item line with an explicit zero
                // inclusive price keeps it.
                if (itemLine.UnitAmountInclusive == null)
                {
                    // A zero unit count or a 100% discount would divide by zero, so those lines,
                    // and lines without tax, fall back to copying the exclusive unit amount
                    // instead.
                    if (itemLine.TaxTransaction != null && itemLine.UnitCount != 0 && itemLine.PercentDiscount != 100)
                    {
                        if (isForeignCurrency)
                        {
                            // The tax here is the local effective tax multiplied by the exchange
                            // rate and added to the foreign line amount. A null foreign amount
                            // counts as 0.
                            itemLine.UnitAmountInclusiveForeign =
                                ((itemLine.AmountForeign ?? 0) + itemLine.TaxTransaction.EffectiveTaxAmount.Value * exchangeRate) / itemLine.UnitCount / (1 - itemLine.PercentDiscount / 100);
                            // The local price is the foreign price divided by the rate and rounded
                            // to 6 decimal places, away from zero. For example, 36.6666665 at rate
                            // 1 becomes 36.666667.
                            itemLine.UnitAmountInclusive = decimal.Round(itemLine.UnitAmountInclusiveForeign.GetValueOrDefault() / exchangeRate, 6, MidpointRounding.AwayFromZero);
                        }
                        else
                        {
                            itemLine.UnitAmountInclusive =
                                ((itemLine.Amount.Value + itemLine.TaxTransaction.EffectiveTaxAmount.Value) / itemLine.UnitCount) / (1 - itemLine.PercentDiscount / 100);
                        }

                    }
                    else if (isForeignCurrency)
                    {
                        itemLine.UnitAmountInclusiveForeign = itemLine.UnitAmountForeign;
                        itemLine.UnitAmountInclusive = decimal.Round(itemLine.UnitAmountInclusiveForeign.GetValueOrDefault() / exchangeRate, 6, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        itemLine.UnitAmountInclusive = itemLine.UnitAmount.Value;
                    }
                }
            }

            // This second pass covers every line typed as IPurchaseEventLine. Its unit count and
            // discount are nullable, so they are checked or defaulted to 0.
            var nonInventoryItemLines = purchaseEvent.Lines.OfType<IPurchaseEventLine>();
            foreach (var itemLine in nonInventoryItemLines)
            {
                // Unlike the item-line pass, a zero inclusive price is also treated as missing and
                // gets recomputed.
                if (itemLine.UnitAmountInclusive == null || itemLine.UnitAmountInclusive == 0)
                {
                    if (itemLine.TaxTransaction != null
                        && itemLine.UnitCount != null && itemLine.UnitCount != 0 && itemLine.PercentDiscount != 100)
                    {
                        if (isForeignCurrency)
                        {
                            // The foreign figure here uses the tax transaction's own foreign tax
                            // amount rather than converting the local tax. The result is rounded
                            // through RoundingUtility instead of the fixed 6-place rounding.
                            itemLine.UnitAmountInclusiveForeign =
                                ((itemLine.AmountForeign ?? 0) + itemLine.TaxTransaction.EffectiveTaxAmountForeign) / itemLine.UnitCount / (1 - itemLine.PercentDiscount.GetValueOrDefault() / 100);
                            itemLine.UnitAmountInclusive = RoundingUtility.RoundUnitAmount(itemLine.UnitAmountInclusiveForeign.GetValueOrDefault() / exchangeRate);
                        }
                        else
                        {
                            itemLine.UnitAmountInclusive =
                                ((itemLine.Amount.Value + itemLine.TaxTransaction.EffectiveTaxAmount.Value) / itemLine.UnitCount) / (1 - itemLine.PercentDiscount.GetValueOrDefault() / 100);
                        }
                    }
                    else if (isForeignCurrency)
                    {
                        itemLine.UnitAmountInclusiveForeign = itemLine.UnitAmountForeign;
                        itemLine.UnitAmountInclusive = RoundingUtility.RoundUnitAmount(itemLine.UnitAmountInclusiveForeign.GetValueOrDefault() / exchangeRate);
                    }
                    else
                    {
                        itemLine.UnitAmountInclusive = itemLine.UnitAmount;
                    }
                }
            }
        }
        #endregion

        #region UpdateEvent
        /// <summary>
        /// Edits reverse the effect of the originally loaded values and apply the new ones. The
        /// FirstLoaded* properties are the baseline, so card changes are posted as differences
        /// rather than as totals.
        /// </summary>
        protected override void OnUpdateEvent(IDataSession ds, IPurchaseEvent editedEvent)
        {
            // Remainders are redistributed on every edit, including reversals, unlike on insert.
            DistributeRemainderHelper.DistributeRemainders(
                editedEvent.Lines.OfType<PurchaseEventFinancialLine>(),
                editedEvent);

            ISAPIPurchaseEvent editedPurchaseEvent = (ISAPIPurchaseEvent)editedEvent;
            SetNullInclusiveUnitAmounts(editedPurchaseEvent);

            // Both flags compare PaidToDate with the originally loaded inclusive amount. They are
            // read before the base update runs. amountChanged is true whenever the two differ, and
            // isOpenOnStart is true only when paid to date exceeds that amount.
            bool amountChanged = editedPurchaseEvent.PaidToDate.Value != editedPurchaseEvent.FirstLoadedInclusiveAmount.Value;
            bool isOpenOnStart = editedPurchaseEvent.FirstLoadedInclusiveAmount.Value < editedPurchaseEvent.PaidToDate.Value;

            base.OnUpdateEvent(ds, editedEvent);

            bool isForeignCurrency = editedPurchaseEvent.AmountForeign != null && editedPurchaseEvent.ForeignCurrencyId != null;
            // When the currency itself changed, the whole original foreign amount is backed out
            // under the old currency, and the new totals are then posted under the new one. For
            // example, 100 local / 80 foreign in the old currency is posted as −100 / −80.
            if (editedPurchaseEvent.FirstLoadedCurrencyId != null && (editedPurchaseEvent.FirstLoadedCurrencyId != editedPurchaseEvent.ForeignCurrencyId))
            {
                if (editedPurchaseEvent.CardId != null)
                {
                    UpdateCardBalanceForeign(ds, editedPurchaseEvent.CardId.Value, editedPurchaseEvent.FirstLoadedCurrencyId.Value, -editedPurchaseEvent.FirstLoadedInclusiveAmount.Value, -editedPurchaseEvent.FirstLoadedInclusiveAmountForeign);
                }

                if (editedPurchaseEvent.ForeignCurrencyId != null && editedPurchaseEvent.AmountForeign != null && editedPurchaseEvent.CardId != null)
                {
                    UpdateCardBalanceForeign(ds, editedPurchaseEvent.CardId.Value, editedPurchaseEvent.ForeignCurrencyId.Value, editedPurchaseEvent.InclusiveAmount.Value, editedPurchaseEvent.InclusiveAmountForeign);
                }
            }
            else if (isForeignCurrency && (editedPurchaseEvent.FirstLoadedAmountForeign != editedPurchaseEvent.AmountForeign.Value || editedPurchaseEvent.FirstLoadedAmount.Value != editedPurchaseEvent.Amount.Value) && editedPurchaseEvent.CardId != null)
            {
                // Same currency but a changed amount: only the difference is posted. For example,
                // inclusive 110 now against 100 loaded adds 10 locally, and the foreign difference
                // likewise.
                UpdateCardBalanceForeign(ds, editedPurchaseEvent.CardId.Value, editedPurchaseEvent.ForeignCurrencyId.Value, editedPurchaseEvent.InclusiveAmount.Value - editedPurchaseEvent.FirstLoadedInclusiveAmount.Value, editedPurchaseEvent.InclusiveAmountForeign - editedPurchaseEvent.FirstLoadedInclusiveAmountForeign);
            }

            // Branches are tested in order, and only the first match updates the supplier
            // statistics and closed date. With an unchanged inclusive amount, only a date change
            // can trigger a days-only recalculation.
            if (editedPurchaseEvent.FirstLoadedInclusiveAmount.Value != editedPurchaseEvent.InclusiveAmount.Value)
            {
                if (editedPurchaseEvent.CardId != null)
                {
                    UpdateCardBalance(ds, editedPurchaseEvent.CardId.Value, editedPurchaseEvent.InclusiveAmount.Value - editedPurchaseEvent.FirstLoadedInclusiveAmount.Value);
                }

                if (isOpenOnStart && !editedPurchaseEvent.IsOpen)
                {
                    UpdateSupplierAverageDaysToPay(ds, editedPurchaseEvent, ClosedVoucherUpdateType.AverageDaysOnly);
                    // Closes the event as of its own occurred date.
                    SetDateClosed(ds, editedPurchaseEvent, editedPurchaseEvent.DateOccurred);
                }

                else if (isOpenOnStart && !editedPurchaseEvent.IsOverpaid)
                {
                    UpdateSupplierAverageDaysToPay(ds, editedPurchaseEvent, ClosedVoucherUpdateType.AverageDaysAndDebtOnly);
                }

                else if (!amountChanged && editedPurchaseEvent.IsOverpaid)
                {
                    UpdateSupplierAverageDaysToPay(ds, editedPurchaseEvent, ClosedVoucherUpdateType.AverageDaysOnly);
                    SetDateClosed(ds, editedPurchaseEvent);
                }

                else if (!amountChanged && editedPurchaseEvent.IsOpen)
                {
                    UpdateSupplierAverageDaysToPay(ds, editedPurchaseEvent, ClosedVoucherUpdateType.AverageDaysAndDebtOnly);
                    SetDateClosed(ds, editedPurchaseEvent);
                }

                else if (amountChanged && !isOpenOnStart && editedEvent.IsOverpaid)
                {
                    UpdateSupplierAverageDaysToPay(ds, editedPurchaseEvent, ClosedVoucherUpdateType.All);
                }

                else if (amountChanged && !isOpenOnStart && !editedEvent.IsOpen)
                {
                    UpdateSupplierAverageDaysToPay(ds, editedPurchaseEvent, ClosedVoucherUpdateType.All);
                    // Here the closed date is taken from the last payment found for the purchase
                    // rather than the event date.
                    SetDateClosed(ds, editedPurchaseEvent, GetLastPurchasePaymentDate(ds, editedPurchaseEvent));
                }
            }
            else if (editedPurchaseEvent.FirstLoadedDateOccurred != editedPurchaseEvent.DateOccurred && (!amountChanged || isOpenOnStart))
            {
                UpdateSupplierAverageDaysToPay(ds, editedPurchaseEvent, ClosedVoucherUpdateType.AverageDaysOnly);
            }

            // Card activities are bucketed by date, so the old net-of-freight amount is removed on
            // the old date and the new one added on the new date. For example, 100 − 10 freight on
            // date A and 120 − 10 on date B post −90 at A and +110 at B.
            if (editedPurchaseEvent.FirstLoadedDateOccurred != editedPurchaseEvent.DateOccurred || editedPurchaseEvent.FirstLoadedAmount != editedPurchaseEvent.Amount)
            {
                if (editedPurchaseEvent.CardId != null)
                {
                    UpdateCardActivities(ds, editedPurchaseEvent.CardId.Value, -(editedPurchaseEvent.FirstLoadedAmount.Value - editedPurchaseEvent.FirstLoadedFreightAmount), editedPurchaseEvent.FirstLoadedDateOccurred);
                    UpdateCardActivities(ds, editedPurchaseEvent.CardId.Value, editedPurchaseEvent.Amount.Value - editedPurchaseEvent.FreightAmount, editedPurchaseEvent.DateOccurred);
                    UpdateCardHistory(ds, editedPurchaseEvent.CardId.Value, editedPurchaseEvent);
                }
            }
        }
        #endregion

        /// <summary>
        /// Clears the back-reference on every purchase event recorded as reversing this one, saving
        /// each through UpdateItem with false passed as its last argument.
        /// </summary>
        private void RemoveReversalReferenceToEvent(IDataSession ds, IPurchaseEvent eventToDelete)
        {
            var reversingEvents = PurchaseEventRepository.GetPurchaseEventsByReversedPurchaseEventId((IUnitOfWork)ds, eventToDelete.Id).ToListWithCheck();
            
            foreach (var e in reversingEvents)
            {
                e.ReversalBusinessEventId = null;

                UpdateItem(ds, e, false);
            }
        }
    }
}
