/*
 * Moves bill payments and purchase-return settlements recorded against a purchase order onto the
 * purchase raised from that order. MovePaymentsAgainstPurchase loads both kinds of transaction for
 * the source order through repositories, using the data session as the unit of work. It keeps only
 * the lines allocated to that order and totals them in home currency, in the purchase's own
 * currency and as a foreign-exchange gain or loss. It also totals the returns that came from
 * discount events. These figures go to InsertPayBillMovingPaymentFromOrderToPurchase, which is
 * reached only when the purchase-currency total is nonzero.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Configuration.Tax;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Entities.TaxCodes;
using VALNEVIK.Huxley.API.Entities.Transactions.Contacts;
using VALNEVIK.Huxley.API.Entities.Transactions.Events;
using VALNEVIK.Huxley.API.Entities.Transactions.Flows;
using VALNEVIK.Huxley.API.Entities.Transactions.Inventory;
using static VALNEVIK.Huxley.API.Entities.TransactionType;
using VALNEVIK.Huxley.API.Options;
using VALNEVIK.Huxley.API.Services;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.TaxCodes;
using VALNEVIK.Huxley.API.Services.Transactions.Contacts;
using VALNEVIK.Huxley.API.Services.Transactions.Events;
using VALNEVIK.Huxley.API.Services.Transactions.Flows;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories.OtherTransactions;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories.Transactions.Events;
using VALNEVIK.Huxley.BusinessLayer.Configuration;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.CompanyFilesTypeConversion;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Validation;
using VALNEVIK.Huxley.BusinessLayer.Framework.Validation.AggregateRepository;
using VALNEVIK.Huxley.BusinessLayer.Services.EventManagement;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.EventManagement;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.ExceptionTypes;
using VALNEVIK.Huxley.Utilities.Extensions;
using VALNEVIK.Huxley.Utilities.Memento;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// Service for managing Purchase type events.
    /// </summary>
    public partial class PurchaseEventService :
        InventoryBaseTransferEventManagementService<IPurchaseEvent, ISAPIPurchaseEvent, IPurchaseEventItemLine>,
        ISAPIPurchaseEventService,
        IIntPurchaseEventService
    {
        /// <summary>
        /// This method finds any bill payments and purchase return settlements made against the source order of a purchase and moves them to the purchase
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="purchaseEvent"></param>
        public void MovePaymentsAgainstPurchase(IDataSession ds, ISAPIPurchaseEvent purchaseEvent)
        {
            // A purchase with no source order has nothing to move, so the method returns before
            // any repository call.
            if (purchaseEvent.SourcePurchaseOrderId == null)
            {
                return;
            }

            // Gain or loss in home currency is the foreign amount converted at the original rate
            // minus the same amount converted at the payment's rate, each rounded to cents away
            // from zero; callers pass the purchase's rate as the original rate. Example: amount
            // 100, payment rate 0.8, purchase rate 0.75 gives 133.33 - 125.00 = 8.33.
            Func<decimal, decimal, decimal, decimal> getGainLoss = (amount, exRate, originalExRate) => (Math.Round(amount / originalExRate, 2, MidpointRounding.AwayFromZero)) -
                    (Math.Round(amount / exRate, 2, MidpointRounding.AwayFromZero));

            // The int cast depends on the null check above, and ds must also implement IUnitOfWork
            // or the cast throws.
            var bills = PayBillEventRepository.GetPaymentsForOrder((IUnitOfWork)ds, (int)purchaseEvent.SourcePurchaseOrderId).ToList();
            var returns = SettlePurchaseReturnEventRepository.GetReturnsAllocatedForPurchaseOrder((IUnitOfWork)ds, (int)purchaseEvent.SourcePurchaseOrderId).ToList();

            // Each pay-bill line allocated to this order is paired with its parent payment's
            // exchange rate, which defaults to 1 when the payment records none.
            List<Tuple<IPayBillToPurchaseOrderLine, decimal>> orderedBillsForProcess = bills
                .Select(pb => new { pb, exRate = pb.CurrencyExchangeRate.GetValueOrDefault(1)})
                .SelectMany(a => a.pb.Lines.OfType<IPayBillToPurchaseOrderLine>(), (a, l) => new { a, l })
                .Where(a => a.l.PurchaseOrderId == purchaseEvent.SourcePurchaseOrderId)
                .Select(a => new Tuple<IPayBillToPurchaseOrderLine, decimal>(a.l, a.a.exRate))
                .ToList();

            // Return settlement lines for this order are paired the same way, with the rate of
            // their parent settlement.
            List<Tuple<ISettlePurchaseReturnToPurchaseOrderLine, decimal>> orderedReturnsForProcess = returns
                .Select(pb => new { pb, exRate = pb.CurrencyExchangeRate.GetValueOrDefault(1)})
                .SelectMany(a => a.pb.Lines.OfType<ISettlePurchaseReturnToPurchaseOrderLine>(), (a, l) => new { a, l })
                .Where(a => a.l.PurchaseOrderId == purchaseEvent.SourcePurchaseOrderId)
                .Select(a => new Tuple<ISettlePurchaseReturnToPurchaseOrderLine, decimal>(a.l, a.a.exRate))
                .ToList();

            // This total is in the purchase's currency: home amounts when the purchase has no
            // foreign currency, otherwise foreign amounts with missing values counted as zero; a
            // null home amount makes Value throw.
            var totalPayFunds = orderedBillsForProcess.Sum(l => !purchaseEvent.ForeignCurrencyId.HasValue ? l.Item1.Amount.Value : l.Item1.AmountForeign.GetValueOrDefault())
                                + returns
                                .SelectMany(p => p.Lines)
                                .OfType<ISettlePurchaseReturnToPurchaseOrderLine>()
                                .Where(l => l.PurchaseOrderId == purchaseEvent.SourcePurchaseOrderId)
                                .Sum(l => !purchaseEvent.ForeignCurrencyId.HasValue ? l.Amount.Value : l.AmountForeign.GetValueOrDefault());
            
            // Only lines that already carry a gain/loss amount contribute, but the stored figure
            // is not summed; it is recomputed from the line's rate against the purchase's rate.
            // The result is zero for home-currency purchases.
            var forEx = purchaseEvent.ForeignCurrencyId.HasValue ? orderedBillsForProcess.Where(l => l.Item1.GainLossAmount.HasValue).Sum(l => getGainLoss(l.Item1.AmountForeign.GetValueOrDefault(), l.Item2, purchaseEvent.CurrencyExchangeRate ?? 1)) : 0;
            var forExReturns = purchaseEvent.ForeignCurrencyId.HasValue ? orderedReturnsForProcess.Where(l => l.Item1.GainLossAmount.HasValue).Sum(l => getGainLoss(l.Item1.AmountForeign.GetValueOrDefault(), l.Item2, purchaseEvent.CurrencyExchangeRate ?? 1)) : 0;

            // This is always the home-currency total, so for a home-currency purchase it equals
            // totalPayFunds.
            var funds = orderedBillsForProcess.Sum(l => l.Item1.Amount.Value) +
                        returns
                            .SelectMany(p => p.Lines)
                            .OfType<ISettlePurchaseReturnToPurchaseOrderLine>()
                            .Where(l => l.PurchaseOrderId == purchaseEvent.SourcePurchaseOrderId)
                            .Sum(l => l.Amount.Value);

            // Keeps settlement lines whose return is a discount event, calling the repository once
            // per return; a return without a purchase event id is checked as id 0.
            var discountReturns = returns
                .Where(a => PurchaseEventRepository.IsDiscountEvent((IUnitOfWork)ds, a.PurchaseEventId.GetValueOrDefault()))
                .SelectMany(p => p.Lines)
                .OfType<ISettlePurchaseReturnToPurchaseOrderLine>()
                .Where(l => l.PurchaseOrderId == purchaseEvent.SourcePurchaseOrderId)
                .ToList();

            // The foreign total is computed only for foreign purchases and is null otherwise,
            // while orderValue is always in home currency.
            var foreignOrderValue = purchaseEvent.IsForeignPurchase ? discountReturns.Sum(a => a.AmountForeign.GetValueOrDefault()) : (decimal?)null;
            var orderValue = discountReturns.Sum(a => a.Amount.Value);

            // Nothing is inserted when no payments or returns exist, or when their
            // purchase-currency amounts net to zero.
            if (totalPayFunds != decimal.Zero)
            {
                // The gain or loss from bills and from returns is passed as one combined figure.
                InsertPayBillMovingPaymentFromOrderToPurchase(ds, purchaseEvent, totalPayFunds, funds, orderValue, foreignOrderValue, forEx + forExReturns);
            }
        }
    }
}
