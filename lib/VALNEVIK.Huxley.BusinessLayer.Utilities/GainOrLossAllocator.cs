using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Utilities
{
    /// <summary>
    /// Works out the exchange gain or loss of the lines of a foreign-currency payment: a line's local amount is
    /// its foreign amount at the payment's rate, the sale or purchase it settles was booked at its own rate, and
    /// the difference goes to the company's currency gain/loss account (the CurrencyExchange default account).
    /// Money received gains when it brings in more local money than the sale (or supplier debit) was booked at;
    /// money paid out gains when it pays out less than the purchase (or customer credit) was booked at.
    /// </summary>
    public class GainOrLossAllocator
    {
        private readonly ISAPICompanyFile _companyFile;

        public GainOrLossAllocator(ISAPICompanyFile companyFile)
        {
            _companyFile = companyFile;
        }

        /// <summary>Sets the gain or loss of every line of the event that settles a sale (TSaleLine).</summary>
        public void ProcessSalesGainOrLoss<TIEvent, TEvent, TINTEvent, TILine, TSaleLine, TINTLine, TLineBase>(TEvent evt,
            IDictionary<int, IEnumerable<IJournalTransaction>> transactions = null)
            where TEvent : class, TINTEvent
            where TINTEvent : TIEvent
            where TIEvent : IBaseTransferEvent
            where TSaleLine : class, TILine
        {
            Process<TSaleLine>(evt, "SaleEventId", SaleRate);
        }

        /// <summary>Sets the gain or loss of every line of the event that settles a purchase (TPurchaseLine).</summary>
        public void ProcessPurchasesGainOrLoss<TIEvent, TEvent, TINTEvent, TILine, TPurchaseLine, TINTLine, TLineBase>(TEvent evt,
            IDictionary<int, IEnumerable<IJournalTransaction>> transactions = null)
            where TEvent : class, TINTEvent
            where TINTEvent : TIEvent
            where TIEvent : IBaseTransferEvent
            where TPurchaseLine : class, TILine
        {
            Process<TPurchaseLine>(evt, "PurchaseEventId", PurchaseRate);
        }

        /// <summary>Sets the gain or loss of every line of the bill payment that pays a bill.</summary>
        public void ProcessPurchasesGainOrLoss(VALNEVIK.Huxley.BusinessLayer.Entities.PayBillEvent evt,
            IDictionary<int, IEnumerable<IJournalTransaction>> transactions = null)
        {
            Process<VALNEVIK.Huxley.BusinessLayer.Entities.PayBillToPurchaseEventLine>(evt, "PurchaseEventId", PurchaseRate);
        }

        /// <summary>
        /// Adds the gain or loss of the debit note a settlement applies (the settlement's local amount against the
        /// debit's share at the debit's booked rate) to the settlement's first bill line, so that the journal posts it.
        /// </summary>
        public void ProcessGainLossForDebitNote<TIEvent, TEvent, TINTEvent, TILine, TPurchaseLine, TINTLine, TLineBase>(TEvent evt)
            where TEvent : class, TINTEvent
            where TINTEvent : TIEvent
            where TIEvent : IBaseTransferEvent
            where TPurchaseLine : class, TILine
        {
            var debitId = evt.GetType().GetProperty("PurchaseEventId")?.GetValue(evt) as int?;
            var debit = debitId.HasValue ? GetPurchase(debitId.Value) : null;
            AddNegativeVoucherGainLoss<TPurchaseLine>(evt, debit == null ? 0m : GetNegativeEventVoucherGainLoss<TIEvent, TEvent, TINTEvent, IPurchaseEvent>(evt, debit));
        }

        /// <summary>
        /// Sets the gain or loss of the credit note a settlement applies, and of the lines paying sales, as for a
        /// customer payment.
        /// </summary>
        public void ProcessGainLossForCreditNote(VALNEVIK.Huxley.BusinessLayer.Entities.SettleSaleReturnEvent evt)
        {
            var credit = evt.SaleEventId.HasValue ? GetSale(evt.SaleEventId.Value) : null;
            AddNegativeVoucherGainLoss<VALNEVIK.Huxley.BusinessLayer.Entities.SettleSaleReturnToSaleEventLine>(evt,
                credit == null ? 0m : GetNegativeEventVoucherGainLoss(evt, credit));
        }

        /// <summary>Sets the gain or loss of every line of the credit note settlement that pays a sale.</summary>
        public void ProcessSalesGainOrLoss(VALNEVIK.Huxley.BusinessLayer.Entities.SettleSaleReturnEvent evt,
            IDictionary<int, IEnumerable<IJournalTransaction>> transactions = null)
        {
            Process<VALNEVIK.Huxley.BusinessLayer.Entities.SettleSaleReturnToSaleEventLine>(evt, "SaleEventId", SaleRate);
        }

        /// <summary>The exchange difference of a credit note settlement against the credit's booked rate.</summary>
        public decimal GetNegativeEventVoucherGainLoss(VALNEVIK.Huxley.BusinessLayer.Entities.SettleSaleReturnEvent evt, ISaleEvent credit)
        {
            return GetNegativeEventVoucherGainLoss<VALNEVIK.Huxley.API.Entities.ISettleSaleReturnEvent, VALNEVIK.Huxley.BusinessLayer.Entities.SettleSaleReturnEvent, ISAPISettleSaleReturnEvent, ISaleEvent>(evt, credit);
        }

        private void AddNegativeVoucherGainLoss<TLine>(IBaseTransferEvent evt, decimal gainLoss)
            where TLine : class
        {
            if (gainLoss == 0m)
            {
                return;
            }

            var first = ((System.Collections.IEnumerable)evt.GetType().GetProperty("Lines").GetValue(evt)).OfType<TLine>().FirstOrDefault();
            if (first == null)
            {
                return;
            }

            var line = (dynamic)first;
            line.GainLossAmount = (decimal?)((line.GainLossAmount ?? 0m) - gainLoss);
            line.GainLossAccountId = (int?)(line.GainLossAccountId ?? CurrencyGainLossAccountId());
        }

        /// <summary>
        /// The exchange difference between the settlement's local amount and its foreign amount at the rate the
        /// negative voucher (the debit or credit note) was booked at; none for a local-currency settlement.
        /// </summary>
        public decimal GetNegativeEventVoucherGainLoss<TIEvent, TEvent, TINTEvent, TIVoucher>(TEvent evt, TIVoucher negativeVoucher)
            where TEvent : class, TINTEvent
            where TINTEvent : TIEvent
            where TIEvent : IBaseTransferEvent
        {
            var currency = evt as IForeignCurrencyDetails;
            var voucherRate = (negativeVoucher as IForeignCurrencyDetails)?.CurrencyExchangeRate;
            if (currency == null || !currency.ForeignCurrencyId.HasValue || !evt.AmountForeign.HasValue || !voucherRate.HasValue || voucherRate.Value == 0m)
            {
                return 0m;
            }

            return evt.Amount.Value - Booked(evt.AmountForeign.Value, voucherRate.Value);
        }

        private void Process<TLine>(IBaseTransferEvent evt, string voucherIdProperty, Func<int, decimal?> bookedRate)
            where TLine : class
        {
            var currency = evt as IForeignCurrencyDetails;
            if (evt == null || currency == null || !currency.ForeignCurrencyId.HasValue)
            {
                return;
            }

            // Money paid out (a bill payment, a customer refund) gains when it pays out less than was booked; money
            // received (a customer payment, a supplier refund) gains when it brings in more.
            var moneyIn = !(evt is VALNEVIK.Huxley.BusinessLayer.Entities.PayBillEvent || evt is VALNEVIK.Huxley.BusinessLayer.Entities.PayRefundEvent
                || evt is VALNEVIK.Huxley.BusinessLayer.Entities.SettlePurchaseReturnEvent);
            var lines = ((System.Collections.IEnumerable)evt.GetType().GetProperty("Lines").GetValue(evt)).OfType<TLine>().ToList();
            int? gainLossAccountId = null;
            foreach (var line in lines)
            {
                var amounts = (IAmountsLine)line;
                var gainLoss = (dynamic)line;
                var voucherId = typeof(TLine).GetProperty(voucherIdProperty).GetValue(line);
                var rate = voucherId == null ? null : bookedRate((int)voucherId);
                if (!amounts.AmountForeign.HasValue || !rate.HasValue || rate.Value == 0m)
                {
                    gainLoss.GainLossAmount = null;
                    continue;
                }

                var booked = Booked(amounts.AmountForeign.Value, rate.Value);
                var difference = moneyIn ? amounts.Amount.Value - booked : booked - amounts.Amount.Value;
                gainLoss.GainLossAmount = difference == 0m ? (decimal?)null : difference;
                if (difference != 0m)
                {
                    gainLossAccountId = gainLossAccountId ?? CurrencyGainLossAccountId();
                    gainLoss.GainLossAccountId = gainLossAccountId;
                }
            }
        }

        /// <summary>The local amount a foreign amount was booked at, at the given rate.</summary>
        private static decimal Booked(decimal amountForeign, decimal rate)
        {
            return decimal.Round(amountForeign / rate, 2, MidpointRounding.AwayFromZero);
        }

        private ISaleEvent GetSale(int saleEventId)
        {
            return _companyFile.Application.CreateService<ISaleEventService>(_companyFile).GetItemById(saleEventId);
        }

        private IPurchaseEvent GetPurchase(int purchaseEventId)
        {
            return _companyFile.Application.CreateService<IPurchaseEventService>(_companyFile).GetItemById(purchaseEventId);
        }

        private decimal? SaleRate(int saleEventId)
        {
            return ((ISAPISaleEvent)GetSale(saleEventId))?.CurrencyExchangeRate;
        }

        private decimal? PurchaseRate(int purchaseEventId)
        {
            return ((ISAPIPurchaseEvent)GetPurchase(purchaseEventId))?.CurrencyExchangeRate;
        }

        private int? CurrencyGainLossAccountId()
        {
            var setting = _companyFile.DefaultAccountSettingsService.GetDefaultAccounts()
                .FirstOrDefault(s => s.SettingType == DefaultAccountSettingType.CurrencyExchange);
            return setting?.AccountId;
        }
    }
}
