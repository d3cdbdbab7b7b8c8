/*
 * Manages what happens to a sale event when it closes, is previewed and is inserted, and keeps the
 * customer's average days to pay up to date. On insert, OnInsertEvent first changes the event in
 * place: it distributes remainders, fills missing inclusive unit amounts, sets the default online
 * payment method and adds surcharge and BPay properties. It then hands the event to the base
 * insert. After that it updates card activities, balances and history, the average days to pay,
 * the source order, the originating quote and the sale template. SetDateClosed and
 * UpdateCustomerAverageDaysToPay both read the last payment settlement date through
 * GetLastSalePaymentDate, which opens its own summary data session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using VALNEVIK.Huxley.API.Attributes.ValidationFramework;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.CardHistories;
using VALNEVIK.Huxley.API.Entities.History;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.QueryParameters.Sorting;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer.Adapters.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer.API.EventTemplates.MultipleCurrency;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.BusinessSecurity;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core.Collections;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core.Validation2;
using VALNEVIK.Huxley.BusinessLayer.Persistence.DataSession;
using VALNEVIK.Huxley.BusinessLayer.Resources;
using VALNEVIK.Huxley.BusinessLayer.Services.EventTemplates;
using VALNEVIK.Huxley.BusinessLayer.Transactions;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.EventTemplates;
using VALNEVIK.Huxley.Services.API.EventTemplates.MultipleCurrency;
using VALNEVIK.Huxley.Services.API.Payroll;
using VALNEVIK.Huxley.Services.Utilities;
using VALNEVIK.Huxley.Utilities.API.Logging;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    public partial class SaleEventService : InventoryBaseTransferEventManagementService<ISaleEvent, ISAPISaleEvent, ISaleEventItemLine>,
                                    ISAPISaleEventService,
                                    IIntSaleEventService
    {
        #region Functions

        /// <summary>
        /// Sets DateClosed on the sale. Callers that pass paymentEventId get a last payment date
        /// that leaves that payment out.
        /// </summary>
        private void SetDateClosed(IDataSession ds, ISAPISaleEvent saleEvent, DateTime? dateOccurred, int? paymentEventId = null)
        {
            // DateTime.MinValue is treated as "no date", so it goes through the same path as null.
            if (dateOccurred.HasValue && dateOccurred.Value == DateTime.MinValue)
            {
                dateOccurred = null;
            }

            // On a closed sale, the closing date is moved forward to the last settlement date if
            // that date is later. If dateOccurred is null, the lifted comparison is false, so the
            // date stays null.
            if (!saleEvent.IsOpen)
            {
                var lastPaymentPaidDate = paymentEventId.HasValue ? GetLastSalePaymentDate(ds, saleEvent, paymentEventId.Value) : GetLastSalePaymentDate(ds, saleEvent);
                if (lastPaymentPaidDate > dateOccurred)
                {
                    dateOccurred = lastPaymentPaidDate;
                }
            }

            // The update is written only when the sale is closed, or when the date is being
            // cleared, and only when the value actually changes. An open sale given a real date is
            // left as it is.
            if ((!saleEvent.IsOpen || dateOccurred == null) && saleEvent.DateClosed != dateOccurred)
            {
                saleEvent.DateClosed = dateOccurred;
                var createdByScreenId = SaleEventRepository.GetBusinessEventCreatedByScreenById((IUnitOfWork)ds, saleEvent.Id);
                // IsPurged is worked out again on every write. It is true only when the created-by
                // screen id is one of these six fixed values.
                saleEvent.IsPurged = createdByScreenId == 77 || createdByScreenId == 78 || createdByScreenId == 79 || createdByScreenId == 80 || createdByScreenId == 239 || createdByScreenId == 235;
                Repository.Update((IUnitOfWork)ds, saleEvent);
            }
        }

        /// <summary>
        /// Loads the sale by id. It only updates the average when the sale is closed or overpaid,
        /// so an open sale that is not overpaid changes nothing.
        /// </summary>
        public void UpdateCustomerAverageDaysToPay(IDataSession ds, int id, ClosedVoucherUpdateType closedSaleUpdate, DateTime dateClosed)
        {
            var saleEvent = (ISAPISaleEvent)GetItemById(ds, id);
            if (!saleEvent.IsOpen || saleEvent.IsOverpaid)
            {
                UpdateCustomerAverageDaysToPay(ds, saleEvent, closedSaleUpdate, dateClosed);
            }
        }

        /// <summary>
        /// Works out two day counts and sends one or both to the card balance service, depending on
        /// closedSaleUpdate. Enum values not listed in the switch cause no update.
        /// </summary>
        internal void UpdateCustomerAverageDaysToPay(IDataSession ds, ISAPISaleEvent saleEvent, ClosedVoucherUpdateType closedSaleUpdate, DateTime? dateClosed = null)
        {
            var service = ((ICompanyFile)this.CompanyFile).Application.CreateService<ISAPICardBalanceAndHistoryService>((ICompanyFile)this.CompanyFile);
            var settleDate = GetLastSalePaymentDate(ds, saleEvent);
            // openTerm is zero when more has been paid than the first loaded inclusive amount.
            // Otherwise it is the whole days from the first loaded date to the settlement date.
            // For example, 1 March to 31 March gives 30. TimeSpan.Days drops partial days and can
            // be negative.
            var openTerm = saleEvent.FirstLoadedInclusiveAmount!.Value < saleEvent.PaidToDate!.Value ? 0 : (settleDate - saleEvent.FirstLoadedDateOccurred).Days;
            // The closing day count is measured to dateClosed when the caller supplies one, and
            // otherwise to the last settlement date.
            var closedTerm = settleDate;
            if (dateClosed is {} realValue)
            {
                closedTerm = realValue;
            }

            // An overpaid sale counts as paid in zero days. Otherwise the count is the days from
            // the sale's DateOccurred to the closing date.
            var closingTerm = saleEvent.IsOverpaid ? 0 : (closedTerm - ((IBusinessDocument)saleEvent).DateOccurred).Days;

            switch (closedSaleUpdate)
            {
                case ClosedVoucherUpdateType.IgnoreClosedVoucherTerm:
                    service.UpdateAverageDaysToPay(ds, saleEvent.CardId!.Value, openTerm, closedSaleUpdate);
                    break;
                case ClosedVoucherUpdateType.ConsiderClosedVoucherTerm:
                    // A closing date on or before the sale date is clamped to zero days. This
                    // clamp applies only in this branch, not in the combined case below.
                    if (((IBusinessDocument)saleEvent).DateOccurred >= closedTerm)
                    {
                        closingTerm = 0;
                    }

                    service.UpdateAverageDaysToPay(ds, saleEvent.CardId!.Value, closingTerm, closedSaleUpdate);
                    break;
                // Sends both values: openTerm under the ignore type and closingTerm under the
                // consider type.
                case ClosedVoucherUpdateType.IgnoreAndConsiderClosedVoucherTerm:
                    service.UpdateAverageDaysToPay(ds, saleEvent.CardId!.Value, openTerm, ClosedVoucherUpdateType.IgnoreClosedVoucherTerm);
                    service.UpdateAverageDaysToPay(ds, saleEvent.CardId!.Value, closingTerm, ClosedVoucherUpdateType.ConsiderClosedVoucherTerm);
                    break;
            }
        }

        /// <summary>
        /// Non-reversal sales are cloned before remainder distribution, so the preview does not
        /// change the caller's event. Reversals are previewed unchanged.
        /// </summary>
        public override IEnumerable<IJournalTransaction> PreviewEvent(ISaleEvent item)
        {
            ISaleEvent clonedSaleEvent = item;
            if (!item.IsReversal)
            {
                clonedSaleEvent = ((ISAPISaleEvent)item).Clone();
                DistributeRemainderHelper.DistributeRemainders(clonedSaleEvent.Lines.OfType<SaleEventFinancialLine>(), clonedSaleEvent);
            }
            return base.PreviewEvent(clonedSaleEvent);
        }

        /// <summary>
        /// Every change here happens in place on the event being inserted, before
        /// base.OnInsertEvent. Card, order, quote and template updates run only after the base
        /// insert.
        /// </summary>
        protected override void OnInsertEvent(IDataSession ds, ISaleEvent eventToInsert)
        {
            if (!eventToInsert.IsReversal)
            {
                DistributeRemainderHelper.DistributeRemainders(eventToInsert.Lines.OfType<SaleEventFinancialLine>(), eventToInsert);
            }

            var saleEvent = (ISAPISaleEvent)eventToInsert;
            // Missing inclusive unit amounts are filled in before the base insert receives the
            // event.
            SetNullInclusiveUnitAmounts(saleEvent);

            if (saleEvent.OnlinePaymentMethod == null)
            {
                saleEvent.OnlinePaymentMethod = (int)VALNEVIK.Huxley.API.Enums.sdOnlinePaymentMethodType.PaymentToken;
            }

            // Each property is added only when it is absent, so a value already on the event is
            // kept. A null surcharge flag defaults to true and a null BPay flag defaults to false.
            if (!saleEvent.Properties.ContainsKey(EventPropertyKeys.CanApplySurcharge))
            {
                saleEvent.Properties.Add(EventPropertyKeys.CanApplySurcharge, new PropertyObject(saleEvent.CanApplySurcharge ?? true));
            }

            if (!saleEvent.Properties.ContainsKey(EventPropertyKeys.CanApplyBPay))
            {
                saleEvent.Properties.Add(EventPropertyKeys.CanApplyBPay, new PropertyObject(saleEvent.CanApplyBPay ?? false));
            }

            base.OnInsertEvent(ds, saleEvent);

            if (saleEvent.SalesPersonId != null)
            {
                // Activity for both the salesperson and the customer uses the amount with freight
                // taken off.
                UpdateCardActivities(ds, saleEvent.SalesPersonId.Value, saleEvent.Amount!.Value - saleEvent.FreightAmount, saleEvent.DateOccurred);
            }

            if (saleEvent.CardId != null)
            {
                // The home-currency balance uses the inclusive amount. Sales in a foreign currency
                // also update the foreign balance with both amounts.
                UpdateCardBalance(ds, saleEvent.CardId.Value, saleEvent.InclusiveAmount!.Value);
                if (saleEvent.ForeignCurrencyId.HasValue)
                {
                    UpdateCardBalanceForeign(ds, saleEvent.CardId.Value, saleEvent.ForeignCurrencyId.Value, saleEvent.InclusiveAmount!.Value, saleEvent.InclusiveAmountForeign);
                }
                UpdateCardActivities(ds, saleEvent.CardId.Value, saleEvent.Amount!.Value - saleEvent.FreightAmount, saleEvent.DateOccurred);
                UpdateCardHistory(ds, saleEvent.CardId.Value, saleEvent);
            }

            // A sale that is already overpaid when inserted is counted straight away. No
            // dateClosed is passed, so the closing day count runs to the last settlement date.
            if (saleEvent.IsOverpaid)
            {
                UpdateCustomerAverageDaysToPay(ds, saleEvent, ClosedVoucherUpdateType.ConsiderClosedVoucherTerm);
            }
                
            UpdateSourceOrder(ds, saleEvent);
            UpdatingOriginatingQuote(ds, saleEvent);
            UpdateSaleTemplate(ds, eventToInsert);
        }

        /// <summary>
        /// Does nothing when the sale has no source template. Otherwise it can save the sale back
        /// to the template, then reschedules every schedule of that template from the sale's
        /// DateOccurred.
        /// </summary>
        public void UpdateSaleTemplate(IDataSession ds, ISaleEvent saleEvent, bool updateSourceTemplateIfRequired = true)
        {
            if (saleEvent.SourceTemplateId == null)
            {
                return;
            }
            if (updateSourceTemplateIfRequired)
            {
                ((ISAPISaleEventTemplateService)base.Application.CreateService<ISaleEventTemplateService>((ICompanyFile)this.CompanyFile)).Save2Template(ds, (ISAPISaleEvent)saleEvent);
            }
            var scheduleService = (ISAPICreateSaleEventFromTemplateActionService)base.Application.CreateService<ICreateSaleEventFromTemplateActionService>((ICompanyFile)this.CompanyFile);
            var scheduleIds = scheduleService.GetSchedulesByTemplateId(ds, saleEvent.SourceTemplateId.Value);
            ((ISAPIPeriodicScheduleService)base.Application.CreateService<IPeriodicScheduleService>((ICompanyFile)this.CompanyFile)).Reschedule(ds, scheduleIds, new DateTime?(((IBusinessDocument)saleEvent).DateOccurred));
        }

        /// <summary>
        /// Fills inclusive unit amounts in three passes: item lines, then ISaleEventLine lines,
        /// then time billing lines. Each pass has its own test for what counts as missing.
        /// </summary>
        private static void SetNullInclusiveUnitAmounts(ISaleEvent saleEvent)
        {
            var isForeign = saleEvent.ForeignCurrencyId.HasValue;
            // With no exchange rate, the rate is taken as 1, so converting foreign amounts leaves
            // them unchanged.
            var currencyExchangeRate = saleEvent.CurrencyExchangeRate ?? 1;
            foreach (var line in saleEvent.Lines.OfType<ISaleEventItemLine>())
            {
                if (line.UnitAmountInclusive == null)
                {
                    // Lines with a zero count or a 100 percent discount are left out of the
                    // formula, because either would divide by zero.
                    if (line.TaxTransaction is not null && line.UnitCount != decimal.Zero &&
                        line.PercentDiscount != 100)
                    {
                        // This code will only work until the tax bundle or sale order from quote is selected.
                        // This handles the scenario where basic sale window is used instead of sales tax sale window as amounts don't come from UI
                        if (isForeign)
                        {
                            // The inclusive unit amount is (amount + tax) / count / (1 -
                            // discount/100). For example, amount 90, tax 9, count 2 and discount
                            // 10 give 99 / 2 / 0.9 = 55.
                            line.UnitAmountInclusiveForeign = (line.AmountForeign!.GetValueOrDefault() +
                                                               line.TaxTransaction.EffectiveTaxAmountForeign) / line.UnitCount /
                                                              (1 - line.PercentDiscount / 100);

                            // The foreign value is divided by the rate and rounded to get the home
                            // value. For example, 55 at rate 2 gives 27.5.
                            line.UnitAmountInclusive = RoundingUtility.RoundUnitAmount(line.UnitAmountInclusiveForeign.GetValueOrDefault() / currencyExchangeRate);
                        }
                        else
                        {
                            line.UnitAmountInclusive = (line.Amount!.Value + line.TaxTransaction.EffectiveTaxAmount!.Value) / line.UnitCount / (1 - line.PercentDiscount / 100);
                        }
                    }
                    else if (isForeign)
                    {
                        // Without tax, or with the guards above failing, the exclusive unit amount
                        // is copied as the inclusive one.
                        line.UnitAmountInclusiveForeign = line.UnitAmountForeign;
                        line.UnitAmountInclusive = RoundingUtility.RoundUnitAmount(line.UnitAmountInclusiveForeign.GetValueOrDefault() / currencyExchangeRate);
                    }
                    else
                    {
                        line.UnitAmountInclusive = line.UnitAmount!.Value;
                    }
                }
            }

            foreach (var line in saleEvent.Lines.OfType<ISaleEventLine>())
            {
                // In this pass, zero counts as missing as well as null. Lines with any other value
                // are skipped.
                if (line.UnitAmountInclusive is not null and not 0)
                {
                    continue;
                }

                // The same formula as for item lines, but the discount is read with
                // GetValueOrDefault, so a null discount acts as zero.
                if (line.UnitAmountInclusive is null or 0 && line.TaxTransaction != null && line.UnitCount is not null and not 0 && line.PercentDiscount != 100)
                {
                    if (isForeign)
                    {
                        Decimal? calcUnitAmountInclusive = (line.AmountForeign.GetValueOrDefault() + line.TaxTransaction.EffectiveTaxAmountForeign) / line.UnitCount / (1 - line.PercentDiscount.GetValueOrDefault() / 100);
                        line.UnitAmountInclusiveForeign = calcUnitAmountInclusive;
                        line.UnitAmountInclusive = RoundingUtility.RoundUnitAmount(line.UnitAmountInclusiveForeign.GetValueOrDefault() / currencyExchangeRate);
                    }
                    else
                    {
                        Decimal? calcUnitAmountInclusive = (line.Amount!.Value + line.TaxTransaction.EffectiveTaxAmount!.Value) / line.UnitCount / (1 - line.PercentDiscount.GetValueOrDefault() / 100);
                        line.UnitAmountInclusive = calcUnitAmountInclusive;
                    }
                    continue;
                }

                if (isForeign)
                {
                    line.UnitAmountInclusiveForeign = line.UnitAmountForeign;
                    line.UnitAmountInclusive = RoundingUtility.RoundUnitAmount(line.UnitAmountInclusiveForeign.GetValueOrDefault() / currencyExchangeRate);
                }
                else
                {
                    line.UnitAmountInclusive = line.UnitAmount;
                }
            }

            // Time billing lines use a different formula: unit amount + tax / count, with no
            // discount. For example, 50 + 10 / 2 = 55. Only null counts as missing here; zero does
            // not.
            foreach (var line in saleEvent.Lines.OfType<ISaleEventTimeBillingLine>().Where(line => line.UnitAmountInclusive == null))
            {
                line.UnitAmountInclusive = line.TaxTransaction != null && line.UnitCount != Decimal.Zero ? (line.UnitAmount!.Value + line.TaxTransaction.EffectiveTaxAmount!.Value / line.UnitCount) : line.UnitAmount!.Value;
            }
        }

        #endregion

        /// <summary>
        /// Plain inserts go through the activity slip path with no activity slip transactions.
        /// </summary>
        protected internal override IEnumerable<ISaleEvent> InsertItems(IEnumerable<ISaleEvent> items, out IEnumerable<IValidationResult> validationResults,
                                                              Boolean ignoreWarnings)
        {
            return InsertItemsWithActivitySlipTransactions(items, null, out validationResults, ignoreWarnings);
        }

        /// <summary>
        /// Reads the last settlement date through a summary data session that is opened for this
        /// call and disposed when it ends.
        /// </summary>
        private DateTime GetLastSalePaymentDate(IDataSession ds, ISaleEvent saleEvent)
        {
            using (var summaryDataSession = CompanyFile.GetSummaryDataSession(true))
            {
                return SaleEventRepository.GetLastPaymentSettlementDate(summaryDataSession, saleEvent.Id);
            }
        }

        /// <summary>
        /// Same read, but leaves the given payment out. SetDateClosed uses this form when it
        /// receives a payment id.
        /// </summary>
        private DateTime GetLastSalePaymentDate(IDataSession ds, ISaleEvent saleEvent, int paymentId)
        {
            using (var summaryDataSession = CompanyFile.GetSummaryDataSession(true))
            {
                return SaleEventRepository.GetLastPaymentSettlementDateExcludingThisPayment(summaryDataSession, saleEvent.Id, paymentId);
            }
        }
    }
}
