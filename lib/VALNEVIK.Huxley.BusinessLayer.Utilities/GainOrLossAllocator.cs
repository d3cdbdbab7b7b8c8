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
            var moneyIn = !(evt is VALNEVIK.Huxley.BusinessLayer.Entities.PayBillEvent || evt is VALNEVIK.Huxley.BusinessLayer.Entities.PayRefundEvent);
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

                var booked = decimal.Round(amounts.AmountForeign.Value / rate.Value, 2, MidpointRounding.AwayFromZero);
                var difference = moneyIn ? amounts.Amount.Value - booked : booked - amounts.Amount.Value;
                gainLoss.GainLossAmount = difference == 0m ? (decimal?)null : difference;
                if (difference != 0m)
                {
                    gainLossAccountId = gainLossAccountId ?? CurrencyGainLossAccountId();
                    gainLoss.GainLossAccountId = gainLossAccountId;
                }
            }
        }

        private decimal? SaleRate(int saleEventId)
        {
            var sale = (ISAPISaleEvent)_companyFile.Application.CreateService<ISaleEventService>(_companyFile).GetItemById(saleEventId);
            return sale?.CurrencyExchangeRate;
        }

        private decimal? PurchaseRate(int purchaseEventId)
        {
            var purchase = (ISAPIPurchaseEvent)_companyFile.Application.CreateService<IPurchaseEventService>(_companyFile).GetItemById(purchaseEventId);
            return purchase?.CurrencyExchangeRate;
        }

        private int? CurrencyGainLossAccountId()
        {
            var setting = _companyFile.DefaultAccountSettingsService.GetDefaultAccounts()
                .FirstOrDefault(s => s.SettingType == DefaultAccountSettingType.CurrencyExchange);
            return setting?.AccountId;
        }
    }
}
