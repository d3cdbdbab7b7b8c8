/*
 * Reads purchase events and builds new purchase-side events such as discounts, finance charges and
 * reversals. Each public overload without a session opens a summary data session or unit of work
 * and passes it to an overload that takes a session, which forwards to the purchase event
 * repository. GetNewDiscount copies header fields from an original purchase, scales its financial
 * and historical lines by the ratio of discount to total, then corrects rounding so the new event
 * totals exactly minus the discount. Allocation methods add payment amounts to an event's
 * paid-to-date values without saving them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Services;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core.ExtensionMethods;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent;
using VALNEVIK.Huxley.BusinessLayer.Services.EntityServices;
using VALNEVIK.Huxley.BusinessLayer.Validators;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Utilities.Validation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    public partial class PurchaseEventService : InventoryBaseTransferEventManagementService<IPurchaseEvent, ISAPIPurchaseEvent, IPurchaseEventItemLine>, ISAPIPurchaseEventService
    {
        #region Private Methods

        /// <summary>
        /// Builds a purchase query, copying the criteria of aBusinessEventQuery when one is given.
        /// It then narrows by card and by open or closed state. Any status other than OpenOnly or
        /// ClosedOnly adds no state filter, so open and closed purchases are both returned.
        /// </summary>
        private IEnumerable<IPurchaseEvent> GetPurchaseEventsInternal(IDataSession ds, int? cardId, InvoiceStatus status,
            BusinessEventQuery aBusinessEventQuery)
        {
            var query = aBusinessEventQuery == null ? new PurchaseEventQuery() : new PurchaseEventQuery(aBusinessEventQuery);

            if (cardId.HasValue)
            {
                query.Add(new PurchaseCardIdCriterion(cardId.Value));
            }

            if (status == InvoiceStatus.OpenOnly)
            {
                query.Add(new PurchaseIsOpenCriterion());
            }
            else if (status == InvoiceStatus.ClosedOnly)
            {
                query.Add(new PurchaseIsClosedCriterion());
            }

            // The direct cast throws InvalidCastException if the session is not a unit of work.
            return ((IPurchaseEventRepository)Repository).GetItems((IUnitOfWork)ds, query);
        }

        /// <summary>
        /// Limits results to events occurring between from and to, then applies the card and status
        /// filters.
        /// </summary>
        private IEnumerable<IPurchaseEvent> GetPurchaseEvents(IDataSession ds, int? cardId, DateTime from, DateTime to, InvoiceStatus status)
        {
            var query = new BusinessEventQuery();
            query.Add(new DateOccurredBetweenCriterion(from, to));
            return GetPurchaseEventsInternal(ds, cardId, status, query);
        }

        /// <summary>
        /// Returns events that match PurchaseReturnDebitCriterion, optionally limited to one card;
        /// no date or status filter is applied.
        /// </summary>
        private IEnumerable<IPurchaseEvent> GetPurchaseReturns(IDataSession ds, int? cardId)
        {
            var query = new PurchaseEventQuery();
            if (cardId.HasValue)
            {
                query.Add(new PurchaseCardIdCriterion(cardId.Value));
            }

            query.Add(new PurchaseReturnDebitCriterion());

            return ((IPurchaseEventRepository)Repository).GetItems((IUnitOfWork)ds, query);
        }

        /// <summary>
        /// Gets a collection of <see cref="IPurchaseEvent.Id"/> for the supplied Event Id
        /// </summary>
        public IEnumerable<int> GetPurchasesIdByEventId(IDataSession ds, string eventId)
        {
            return ((IPurchaseEventRepository)Repository).GetPurchasesIdByEventId((IUnitOfWork)ds, eventId);
        }

        /// <summary>
        /// Reloads the purchase by id and updates the supplier's average days to pay, using the
        /// allocation's date. It then sets or clears the closed date. Only the two
        /// PaymentDateEntered update types take the new-payment path; every other update type is
        /// handled as a deleted payment.
        /// </summary>
        public void UpdateSupplierAverageDaysToPayAndSetDateClosedForPayBill(IDataSession session, ClosedVoucherUpdateType updateType, IPayBillEvent allocation, int purchaseEventId)
        {
            var purchaseEvent = (ISAPIPurchaseEvent)GetItemById(session, purchaseEventId);

            UpdateSupplierAverageDaysToPayImpl(session, purchaseEvent, updateType, allocation.DateOccurred);

            // On a new allocation we use the date entered for the payment date.
            if (updateType == ClosedVoucherUpdateType.NewPaymentDueDateBasedOnPaymentDateEntered
                || updateType == ClosedVoucherUpdateType.NewPaymentVariableDueDateBasedOnPaymentDateEntered)
            {
                SetDateClosedForNewPayment(session, purchaseEvent, allocation);
            }
            else
            {
                SetDateClosedForDeletedPayment(session, purchaseEvent);
            }
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// The summary session is disposed when the using block exits.
        /// </summary>
        public IEnumerable<int> GetPurchasesIdByEventId(string eventId)
        {
            using (var ds = CompanyFile.GetSummaryDataSession(false))
            {
                return GetPurchasesIdByEventId(ds, eventId);
            }
        }

        public IEnumerable<int> GetPurchasesIdByReferenceForCard(string reference)
        {
            using (var ds = CompanyFile.GetSummaryDataSession(false))
            {
                return GetPurchasesIdByReferenceForCard(ds, reference);
            }
        }

        public IEnumerable<int> GetPurchasesIdByReferenceForCard(IDataSession ds, string referenceForCard)
        {
            return ((IPurchaseEventRepository)Repository).GetPurchasesIdByReferenceForCard((IUnitOfWork)ds, referenceForCard);
        }

        /// <summary>
        /// Authorization is checked before any unit of work is opened. The read runs in a unit of
        /// work that requires a transaction.
        /// </summary>
        public IEnumerable<IPurchaseEvent> GetPurchaseEvents(int? cardId, DateTime from, DateTime to, InvoiceStatus status)
        {
            Authorize();
            using (IUnitOfWork ds = CompanyFile.GetNewUnitOfWork(transactionRequired: true))
            {
                return GetPurchaseEvents(ds, cardId, from, to, status);
            }
        }

        /// <summary>
        /// Uses the same authorization and transactional unit of work as GetPurchaseEvents.
        /// </summary>
        public IEnumerable<IPurchaseEvent> GetPurchaseReturns(int? cardId)
        {
            Authorize();
            using (IUnitOfWork ds = CompanyFile.GetNewUnitOfWork(transactionRequired: true))
            {
                return GetPurchaseReturns(ds, cardId);
            }
        }
        #endregion

        /// <summary>
        /// pull out all the purchases for a set of supplied purchase orders
        /// </summary>
        /// <param name="purchaseOrderIdList"></param>
        public Dictionary<int, int> GetPurchaseEventIdListBySourcePurchaseOrderIdList(List<int> purchaseOrderIdList)
        {
            // Maps purchase order ids to the ids of purchase events whose source is those orders.
            using (var ds = CompanyFile.GetSummaryDataSession(true))
            {
                return ((IPurchaseEventRepository)Repository).GetPurchaseEventIdListBySourcePurchaseOrderIdList(ds, purchaseOrderIdList);
            }
        }

        /// <summary>
        /// Get a new discount containing financial lines based off a supplier's original purchase,
        /// scaled by the discount given. The transaction is not committed.
        /// </summary>
        public IPurchaseEvent GetNewDiscount(IPurchaseEvent originalPurchase, decimal discountGiven)
        {
            // A zero or negative discount is rejected before any default account lookup or event
            // creation.
            if (discountGiven <= 0)
            {
                throw new ArgumentException("Discount given must be greater than zero.", paramName: nameof(discountGiven));
            }

            // The discount lines post to the company's default purchase discount account. If that
            // setting has no account, a validation error is raised against the original purchase's
            // AccountId property.
            int? discountAccountId = CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.PurchaseDiscountAccount).AccountId;
            const string accountIdPropertyName = "AccountId";
            if (discountAccountId == null)
            {
                throw new HuxleyValidationException(new ValidationResult { Code = ValidationCodes.PurchaseDiscountAccountShouldBelongToSupplierMatchingOriginalInvoice, BusinessObject = originalPurchase, PropertyName = accountIdPropertyName });
            }

            // The header comes from the original purchase, so the discount shares its date,
            // supplier, address, payable account, category and currency.
            var newDiscount = Repository.GetNewItem();
            newDiscount.DateOccurred = originalPurchase.DateOccurred;
            newDiscount.CardId = originalPurchase.CardId;
            newDiscount.Address = originalPurchase.Address;
            newDiscount.AccountId = originalPurchase.AccountId;
            newDiscount.CategoryId = originalPurchase.CategoryId;
            newDiscount.Origin = VoucherOrigin.Discount;

            newDiscount.ForeignCurrencyId = originalPurchase.ForeignCurrencyId;
            newDiscount.ForeignCurrencyCode = originalPurchase.ForeignCurrencyCode;
            newDiscount.CurrencyExchangeRate = originalPurchase.CurrencyExchangeRate;

            // Foreign purchases are scaled and checked in the foreign currency, and all others in
            // the home currency. Each total includes effective tax.
            bool useForeignAmount = originalPurchase.IsForeignPurchase;
            decimal totalAmount = originalPurchase.Amount.Value + originalPurchase.EffectiveTaxAmount.Value;
            decimal totalAmountForeign = originalPurchase.AmountForeign.GetValueOrDefault() + originalPurchase.EffectiveTaxAmountForeign;
            // A zero total would make the ratio below divide by zero. Setting the total to
            // discountGiven makes the ratio 1. Example: a foreign total of 0 with a discount of 50
            // and a rate of 0.8 gives totalAmount 62.50 and a ratio of 50/50 = 1.
            if ((useForeignAmount ? totalAmountForeign : totalAmount) == 0)
            {
                if (useForeignAmount)
                {
                    totalAmountForeign = discountGiven;
                    totalAmount = decimal.Round(totalAmountForeign / (newDiscount.CurrencyExchangeRate ?? 1), 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    totalAmount = discountGiven;
                }
            }

            // The ratio scales every line of the original. Example: amount 100 plus tax 10 with a
            // discount of 11 gives a ratio of 0.1.
            AddDiscountLinesToDiscountEvent(discountGiven / (useForeignAmount ? totalAmountForeign : totalAmount), discountAccountId, originalPurchase, newDiscount);
            // The scaled lines are expected to sum to the negative of the discount. Per-line
            // rounding can leave the sum a few cents off.
            decimal fixedAmountRoundingTotal = newDiscount.Amount.Value + newDiscount.EffectiveTaxAmount.Value;
            decimal fixedAmountForeignRoundingTotal = newDiscount.AmountForeign.GetValueOrDefault() + newDiscount.EffectiveTaxAmountForeign;
            // discountRoundingValue is the shortfall. Example: discount 10 with a scaled total of
            // -9.99 gives 10 + (-9.99) = 0.01. Subtracting 0.01 from a line makes the total
            // -10.00. An overshoot gives a negative value, which adds back to the line.
            if ((useForeignAmount ? fixedAmountForeignRoundingTotal : fixedAmountRoundingTotal) != -discountGiven)
            {
                decimal discountRoundingValue = discountGiven + (useForeignAmount ? fixedAmountForeignRoundingTotal : fixedAmountRoundingTotal);
                // The whole correction goes to the first financial line. If there is none, for
                // example when the original had only historical lines, a new line on the discount
                // account carries it.
                var purchaseLine = newDiscount.Lines.OfType<IPurchaseEventFinancialLine>().FirstOrDefault();
                if (purchaseLine == null)
                {
                    purchaseLine = GetNewLine();
                    purchaseLine.AccountId = discountAccountId;
                    if (useForeignAmount)
                    {
                        purchaseLine.AmountForeign = -discountRoundingValue;
                        // The home amount is derived from the foreign amount divided by the
                        // exchange rate, with a null rate treated as 1, and rounded to 2 places
                        // away from zero. The original's rate is the one copied to the discount.
                        purchaseLine.Amount.Value = decimal.Round(purchaseLine.AmountForeign.GetValueOrDefault() / (originalPurchase.CurrencyExchangeRate ?? 1), 2, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        purchaseLine.Amount.Value = -discountRoundingValue;
                    }
                    newDiscount.Lines.Add(purchaseLine);
                }
                else
                {
                    if (useForeignAmount)
                    {
                        // The foreign amount is adjusted first, and the home amount is then
                        // recomputed from the whole line's foreign amount.
                        purchaseLine.AmountForeign = purchaseLine.AmountForeign - discountRoundingValue;
                        purchaseLine.Amount.Value = decimal.Round(purchaseLine.AmountForeign.GetValueOrDefault() / (originalPurchase.CurrencyExchangeRate ?? 1), 2, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        purchaseLine.Amount.Value -= discountRoundingValue;
                    }
                }
            }
            return newDiscount;
        }

        /// <summary>
        /// Lines are split by type, and each type is scaled separately with the same ratio and
        /// account. Lines of other types are not carried into the discount.
        /// </summary>
        private void AddDiscountLinesToDiscountEvent(decimal ratioDiscount, int? discountAccountId, IPurchaseEvent originalPurchase, IPurchaseEvent discountEvent)
        {
            if (originalPurchase == null)
            {
                throw new ArgumentNullException(nameof(originalPurchase));
            }

            if (discountEvent == null)
            {
                throw new ArgumentNullException(nameof(discountEvent));
            }

            List<IPurchaseEventFinancialLine> financialLines = originalPurchase.Lines.OfType<IPurchaseEventFinancialLine>().ToList();
            List<IPurchaseEventHistoricalLine> historicalPurchaseLines = originalPurchase.Lines.OfType<IPurchaseEventHistoricalLine>().ToList();

            if (financialLines.Any())
            {
                CalculateDiscounts(ratioDiscount, discountAccountId, originalPurchase, discountEvent, financialLines);
            }

            if (historicalPurchaseLines.Any())
            {
                CalculateDiscounts(ratioDiscount, discountAccountId, originalPurchase, discountEvent, historicalPurchaseLines);
            }
        }

        /// <summary>
        /// Collects the distinct tax code ids of lines that have a tax transaction. It loads those
        /// codes in one repository call, keyed by id. With no taxed lines, no session is opened and
        /// an empty dictionary is returned.
        /// </summary>
        private IDictionary<int, ITaxCode> GetFinancialLinesTaxCode<T>(IEnumerable<T> financialLines) where T : IFinancialLineBase
        {
            var taxCodeListId = financialLines.Where(t => t.TaxTransaction != null).Select(t => t.TaxTransaction.TaxCodeId).Distinct();
            IDictionary<int, ITaxCode> result = new Dictionary<int, ITaxCode>();

            if (taxCodeListId.Any())
            {
                using (var ds = CompanyFile.GetSummaryDataSession(true))
                {
                    result = TaxCodeRepository.GetItemsById(ds, taxCodeListId).ToDictionary(key => key.Id, value => value);
                }
            }

            return result;
        }

        #region IPurchaseOrderService implementation

        /// <summary>
        /// Builds a purchase event from the order, posts it to the default purchase expense
        /// account, then applies the same discount logic as for an invoice.
        /// </summary>
        public IPurchaseEvent GetNewDiscount(IPurchaseOrder orginalOrder, decimal discountGiven)
        {
            var invoice = GetPurchaseEvent(orginalOrder);
            invoice.AccountId = CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.PurchaseDefaultExpenseAccount).AccountId;
            return GetNewDiscount(invoice, discountGiven);
        }

        #endregion

        #region PurchaseEvent

        /// <summary>
        /// Returns a new event marked with the finance charge origin; no other field is set.
        /// </summary>
        public IPurchaseEvent GetNewFinanceCharge()
        {
            var newFinanceCharge = Repository.GetNewItem();
            newFinanceCharge.Origin = VoucherOrigin.FinanceCharge;
            return newFinanceCharge;
        }

        /// <summary>
        /// Starts from the base reversal, then links it to the original event. It zeroes both
        /// paid-to-date values and drops the source order and quote links, so the reversal starts
        /// unpaid and not deposited.
        /// </summary>
        public override IPurchaseEvent GetReversal(IPurchaseEvent originalEvent)
        {
            var reversal = (ISAPIPurchaseEvent)base.GetReversal(originalEvent);

            reversal.PaidToDate.Value = 0m;
            reversal.PaidToDateForeign = 0m;
            reversal.ReversalBusinessEventId = originalEvent.Id;
            reversal.SourcePurchaseOrderId = null;
            reversal.SourcePurchaseQuoteId = null;
            reversal.IsDeposited = false;
            return reversal;
        }

        /// <summary>
        /// The repository chooses, from the candidate ids, the first one that is available, or
        /// returns null.
        /// </summary>
        public string GetFirstAvailableEventIdOrNull(List<string> eventIds)
        {
            using (var ds = CompanyFile.GetSummaryDataSession(true))
            {
                return ((IPurchaseEventRepository)Repository).GetNextAvailableEventIdOrNull(ds, eventIds);
            }
        }

        /// <summary>
        /// Uses the caller's session, which must be a unit of work.
        /// </summary>
        public bool IsDuplicatePurchaseEvent(IDataSession ds, string eventId)
        {
            return ((IPurchaseEventRepository)Repository).IsDuplicatePurchaseEvent((IUnitOfWork)ds, eventId);
        }

        public bool IsDuplicatePurchaseEvent(string eventId)
        {
            using (var ds = CompanyFile.GetSummaryDataSession(true))
            {
                return IsDuplicatePurchaseEvent(ds, eventId);
            }
        }

        /// <summary>
        /// Returns true when the repository finds any matching record for the card and reference.
        /// excludeThisRecordId is passed through to that lookup.
        /// </summary>
        public bool IsDuplicateSupplierInvoice(int cardId, string customerPurchaseOrder, int excludeThisRecordId)
        {
            using (var ds = CompanyFile.GetSummaryDataSession(true))
            {
                return ((IPurchaseEventRepository)Repository).IsDuplicateSupplierInvoice(ds, cardId, customerPurchaseOrder, excludeThisRecordId).Any();
            }
        }

        /// <summary>
        /// amountForeign defaults to 0. An id that does not resolve to an event is ignored without
        /// error.
        /// </summary>
        public void AddAllocationAmount(IDataSession dataSession, int purchaseEventId, decimal amount, decimal amountForeign = 0M)
        {
            var purchaseEvent = (ISAPIPurchaseEvent)GetItemById(dataSession, purchaseEventId);
            if (purchaseEvent != null)
            {
                AddAllocationAmount(dataSession, purchaseEvent, amount, amountForeign);
            }
        }

        /// <summary>
        /// The home amount is always added. The foreign amount is added only for foreign purchases
        /// when a value is supplied. Changes stay on the entity until the session saves them.
        /// </summary>
        public void AddAllocationAmount(IDataSession dataSession, ISAPIPurchaseEvent purchaseEvent, decimal amount, decimal? amountForeign)
        {
            if (purchaseEvent != null)
            {
                purchaseEvent.PaidToDate.Value += amount;
                if (purchaseEvent.IsForeignPurchase && amountForeign != null)
                {
                    purchaseEvent.PaidToDateForeign += amountForeign.Value;
                }
            }
        }

        #endregion

        /// <summary>
        /// The repository lookup receives only the purchase order; dataSession is not passed to it.
        /// </summary>
        public ISAPIPurchaseEvent GetPurchaseEvent(IDataSession dataSession, ISAPIPurchaseOrder purchaseOrder)
        {
            return ((IPurchaseEventRepository)Repository).GetPurchaseEvent(purchaseOrder);
        }
    }
}
