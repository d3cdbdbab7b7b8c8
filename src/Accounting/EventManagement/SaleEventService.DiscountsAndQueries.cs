using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.DTO.BusinessEvents.Transfer;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.MergeResolver;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.Entities.Lines.PurchaseReturnLines;
using VALNEVIK.Huxley.BusinessLayer.Entities.Lines.PurchaseReturnLines.PurchaseOrderReturnLines;
using VALNEVIK.Huxley.BusinessLayer.Entities.Lines.SaleEventLines;
using VALNEVIK.Huxley.BusinessLayer.Entities.Lines.SaleReturnLines;
using VALNEVIK.Huxley.BusinessLayer.Entities.Lines.SaleReturnLines.SaleOrderReturnLines;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Helpers;
using VALNEVIK.Huxley.BusinessLayer.Helpers.Tax;
using VALNEVIK.Huxley.BusinessLayer.Services.Utilities;
using VALNEVIK.Huxley.BusinessLayer.Queries;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent;
using VALNEVIK.Huxley.BusinessLayer.Queries.Core;
using VALNEVIK.Huxley.Collaboration.Interfaces.Services.Shared;
using VALNEVIK.Huxley.DataAccessLayer.DataObject;
using VALNEVIK.Huxley.DataAccessLayer.DataTransfer;
using VALNEVIK.Huxley.DataAccessLayer.Queries;
using VALNEVIK.Huxley.DataAccessLayer.Queries.BusinessEvent;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.EventManagement;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Queries.BusinessEvent;
using VALNEVIK.Huxley.Services.Accounting.Helpers;
using VALNEVIK.Huxley.Services.Validation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    public partial class SaleEventService
    {
        public ISaleEvent GetNewDiscount(ISaleEvent originalSale, decimal discountGiven)
        {
            // Only positive discounts are accepted; zero or negative amounts throw before any
            // account lookup.
            if (discountGiven <= 0)
                throw new ArgumentException("Discount given must be greater than zero.", "discountGiven");

            // The discount-given default account must be configured, otherwise a validation error
            // is raised against the original sale instead of building lines with no account.
            int? discountGlAccUid = CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.SaleDiscountGiven).AccountId;
            if (!discountGlAccUid.HasValue)
            {
                var error = new ValidationResult
                {
                    BusinessObject = originalSale,
                    PropertyName = "AccountId",
                    Code = ValidationCodes.DiscountGivenAccountNotSet,
                };
                throw new HuxleyValidationException(error);
            }

            ISAPISaleEvent newSale = Repository.GetNewItem();
            newSale.DateOccurred = originalSale.DateOccurred;
            newSale.CardId = originalSale.CardId;
            newSale.Address = originalSale.Address;
            newSale.AccountId = originalSale.AccountId;
            newSale.SalesPersonId = originalSale.SalesPersonId;
            // The origin marks the new voucher as an invoice discount; the card, address, dates,
            // salesperson and currency are copied so the discount applies to the same customer and
            // rate.
            newSale.Origin = VoucherOrigin.InvoiceDiscount;

            newSale.ForeignCurrencyId = originalSale.ForeignCurrencyId;
            newSale.ForeignCurrencyCode = originalSale.ForeignCurrencyCode;
            newSale.CurrencyExchangeRate = originalSale.CurrencyExchangeRate;

            bool saleIsForeign = originalSale.IsForeignSale;
            // Totals include tax because the discount is given as a tax-inclusive amount.
            var saleAmountSum = originalSale.Amount.Value + originalSale.EffectiveTaxAmount.Value;
            // A missing foreign amount counts as zero, so a foreign sale without one is handled as
            // a zero-value invoice.
            var saleAmountSumForeign = (originalSale.AmountForeign ?? 0) + originalSale.EffectiveTaxAmountForeign;

            //The amount of discount given should be passed as the full amount after tax (inclusive of tax)
            if (saleIsForeign ? saleAmountSumForeign == 0 : saleAmountSum == 0)
            {
                // this is a zero value invoice - apply the discount amount as the full value;
                if (saleIsForeign)
                {
                    saleAmountSumForeign = discountGiven;
                    // For a foreign zero-value invoice the local total is derived from the foreign
                    // discount, e.g. 50.00 at a rate of 0.8 gives 62.50; a missing rate is treated
                    // as 1.
                    saleAmountSum = decimal.Round(saleAmountSumForeign/(newSale.CurrencyExchangeRate ?? 1), 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    saleAmountSum = discountGiven;
                }
            }

            
            // The ratio passed is the share of the full tax-inclusive total being discounted, e.g.
            // a 10.00 discount on a 100.00 + 10.00 tax invoice gives 10/110 ≈ 0.0909. A zero-value
            // invoice was reset above to the discount itself, so the ratio is 1 and the division
            // never hits zero.
            newSale = AddDiscountLinesToSaleEvent(discountGiven / (saleIsForeign ? saleAmountSumForeign : saleAmountSum), discountGlAccUid, originalSale, newSale);

            var newSaleSum = newSale.Amount.Value + newSale.EffectiveTaxAmount.Value;
            var newSaleSumForeign = (newSale.AmountForeign ?? 0) + newSale.EffectiveTaxAmountForeign;
            // Scaling each line by the ratio and rounding per line can leave the new sale a few
            // cents off the exact negated discount; this block pushes that difference onto one
            // financial line so the total equals -discountGiven.
            if ((saleIsForeign ? newSaleSumForeign : newSaleSum) != -discountGiven)
            {
                // The difference between the wanted and actual total, e.g. discount 10.00 with a
                // new total of -9.99 gives 0.01. The comparison and this difference use foreign
                // amounts for a foreign sale.
                var sum = discountGiven + (saleIsForeign ? newSaleSumForeign : newSaleSum);

                var discountLine = newSale.Lines.OfType<ISaleEventFinancialLine>().FirstOrDefault();
                // With no financial line to adjust, a new line on the discount account is added
                // carrying the whole difference.
                if (discountLine == null)
                {
                    discountLine = GetNewLine();
                    discountLine.AccountId = discountGlAccUid;
                    if (saleIsForeign)
                    {
                        discountLine.AmountForeign = -sum;
                        discountLine.Amount.Value = decimal.Round((discountLine.AmountForeign ?? 0)/(originalSale.CurrencyExchangeRate ?? 1), 2, MidpointRounding.AwayFromZero);
                    }
                    else discountLine.Amount.Value = -sum;

                    
                    newSale.Lines.Add(discountLine);
                }
                else if (saleIsForeign)
                {
                    // The difference is subtracted from the first financial line, and for a
                    // foreign sale the local amount is recalculated from the foreign one at the
                    // original exchange rate, rounded to two places away from zero.
                    discountLine.AmountForeign = (discountLine.AmountForeign - sum);
                    discountLine.Amount.Value = decimal.Round((discountLine.AmountForeign ?? 0)/(originalSale.CurrencyExchangeRate ?? 1), 2,MidpointRounding.AwayFromZero);
                }
                else discountLine.Amount.Value -= sum;
            }

            return newSale;
        }

        public ISaleEvent GetNewDiscount(ISaleOrder orginalOrder, decimal discountGiven)
        {
            ISAPISaleEvent originalSale = (ISAPISaleEvent) this.GetSaleEvent(orginalOrder);
            // The sale built from the order has its account replaced by the ShipChargeInc default
            // before the discount is calculated; this modifies the sale returned by GetSaleEvent.
            originalSale.AccountId = CompanyFile.DefaultAccountSettingsService
                .GetDefaultAccount(DefaultAccountSettingType.ShipChargeInc).AccountId;

            return GetNewDiscount((ISaleEvent) originalSale, discountGiven);
        }

        /// <summary>
        /// Returns an unsaved sale marked as a finance charge, with no lines or customer set.
        /// </summary>
        public ISaleEvent GetNewFinanceCharge()
        {
            ISAPISaleEvent newSale = Repository.GetNewItem();

            newSale.Origin = VoucherOrigin.FinanceCharge;

            return newSale;
        }

        public IEnumerable<ISaleEvent> GetSaleEvents(int? cardId, DateTime @from, DateTime to, InvoiceStatus status)
        {
            Authorize();
            using (var ds = CompanyFile.GetNewUnitOfWork(true))
                return this.GetSaleEvents(ds, cardId, @from, to, status);
        }

        public IEnumerable<ISaleEvent> GetSaleReturns(int? cardId)
        {
            Authorize();
            using (var ds = CompanyFile.GetNewUnitOfWork(true))
                return this.GetSaleReturns(ds, cardId);
        }

        /// <summary>
        /// Any status other than Open or Closed adds no status filter, so all matching sales are
        /// returned; a null cardId leaves the customer unfiltered.
        /// </summary>
        public IEnumerable<ISaleEvent> GetAllSaleEventsByStatus(IDataSession ds, int? cardId, InvoiceStatus status)
        {
            var query = new SaleEventQuery();
            if (cardId.HasValue)
            {
                query.Add(new SaleCardIdCriterion(cardId.Value));
            }
            if (status == InvoiceStatus.Open)
            {
                query.Add(new SaleIsOpenCriterion());
            }
            else if (status == InvoiceStatus.Closed)
            {
                query.Add(new SaleIsClosedCriterion());
            }
            return Repository.GetItems(ds, query);
        }

        public IEnumerable<ISaleEvent> GetSaleEvents(IDataSession ds, int? cardId, DateTime from, DateTime to,
            InvoiceStatus status)
        {
            var query = new BusinessEventQuery();
            // The date range and the customer and status filters are combined into one query.
            query.Add(new DateOccurredBetweenCriterion(@from, to));
            var saleEventQuery = new SaleEventQuery(query);

            if (cardId.HasValue)
            {
                saleEventQuery.Add(new SaleCardIdCriterion(cardId.Value));
            }
            if (status == InvoiceStatus.Open)
            {
                saleEventQuery.Add(new SaleIsOpenCriterion());
            }
            else if (status == InvoiceStatus.Closed)
            {
                saleEventQuery.Add(new SaleIsClosedCriterion());
            }
            return Repository.GetItems(ds, saleEventQuery);
        }

        public IEnumerable<ISaleEvent> GetSaleReturns(IDataSession ds, int? cardId)
        {
            var saleEventQuery = new SaleEventQuery();

            if (cardId.HasValue)
            {
                saleEventQuery.Add(new SaleCardIdCriterion(cardId.Value));
            }
            // Only sales matching the return-credit criterion are returned, optionally for a
            // single customer.
            saleEventQuery.Add(new SaleReturnCreditCriterion());
            return Repository.GetItems(ds, saleEventQuery);
        }

        public bool IsDuplicateSaleEvent(IDataSession ds, string eventId)
        {
            return this.Repository.IsDuplicateSaleEvent(ds, eventId);
        }

        public bool IsDuplicateSaleEvent(string eventId)
        {
            using (var ds = CompanyFile.GetSummaryDataSession(true))
                return this.IsDuplicateSaleEvent(ds, eventId);
        }

        public string GetFirstAvailableEventIdOrNull(List<string> eventIds)
        {
            using (var ds = CompanyFile.GetSummaryDataSession(true))
                return this.Repository.GetNextAvailableEventIdOrNull(ds, eventIds);
        }

        public bool IsDuplicateCustomerPo(int cardId, string customerPO, int excludeThisRecordId)
        {
            using (var ds = CompanyFile.GetSummaryDataSession(true))
                return !string.IsNullOrEmpty(Repository.IsDuplicateCustomerPo(ds, cardId, customerPO, excludeThisRecordId));
        }

        public Dictionary<int, int> GetSaleEventIdListBySourceSaleOrderIdList(List<int> saleOrderIdList)
        {
            using (var ds = CompanyFile.GetSummaryDataSession(true))
                return this.Repository.GetSaleEventIdListBySourceSaleOrderIdList(ds, saleOrderIdList);
        }

        public void AddAllocationAmount(IDataSession dataSession, int saleEventId, decimal amount,
            decimal? amountForeign = null)
        {
            ISAPISaleEvent saleEvent = (ISAPISaleEvent) this.GetItemById(dataSession, saleEventId);

            if (saleEvent != null)
            {
                // A positive amount allocates to the payment schedules and a negative one
                // deallocates its absolute value, so reversing a payment is a call with a negated
                // amount. A missing sale is ignored without error.
                saleEvent.PaidToDate.Value += amount;
                if (saleEvent.IsForeignSale)
                {
                    // Foreign paid-to-date changes only for foreign sales, and a missing foreign
                    // amount adds zero.
                    saleEvent.PaidToDateForeign += amountForeign ?? 0;
                }

                if (amount > 0)
                {
                    PaymentScheduleAllocator.Allocate(saleEvent.PaymentSchedules, amount);
                }
                else if (amount < 0)
                {
                    PaymentScheduleAllocator.Deallocate(saleEvent.PaymentSchedules, Math.Abs(amount));
                }
            }
        }

        /// <summary>
        /// Creates a tax transaction for the specified line, using the line amount as a base for any tax calculation.
        /// </summary>
        /// <param name="line">The line to which to apply the tax.</param>        
        /// <param name="saleEvent">The event that contains all the lines in the itemised tax calculations.</param>
        /// <param name="lineNo">The line number on the sale voucher.</param>
        /// <param name="isCollected">Is the line tax collected.</param>
        /// <param name="taxCode">The tax code to be associated with the line.</param>
        /// <returns>The tax transaction for the line.</returns>
        private ITaxTransaction CreateTaxTransactionForLineTaxExclusive(ISaleEventFinancialLine line, ISAPISaleEvent saleEvent, int lineNo, bool isCollected, ISAPITaxCode taxCode)
        {
            // Parameters are checked before the line list is built, so a null sale or tax code
            // fails before saleEvent.Lines is read.
            CheckCreateTaxTransactionForLineParameters(lineNo, saleEvent, taxCode);
            var lines = CreateLineDataList(saleEvent);
            var taxService = Application.CreateService<ITaxServiceLocal>(CompanyFile);
            return ((ISAPITaxService) taxService).CreateTaxTransactionForLineTaxExclusive(line, lines, lineNo, saleEvent.DateOccurred,isCollected,taxCode, saleEvent);   
        }

        /// <summary>
        /// Creates a tax transaction for the specified line, using the tax inclusive amount provided as a base for any tax calculation.  This tax inclusive amount is assumed to be calculated by the client from the given line financial amounts and is only known to the client.
        /// </summary>
        /// <param name="saleEvent">The event that contains all the lines in the itemised tax calculations.</param>
        /// <param name="lineNo">The line number on the sale voucher.</param>
        /// <param name="isCollected">Is the line tax collected.</param>
        /// <param name="taxCode">The tax code to be associated with the line.</param>
        /// <param name="taxInclusiveAmount">The tax inclusive amount which all itemised tax calculations must resolve to.</param>
        /// <returns>The tax transaction for the line.</returns>
        public ITaxTransaction CreateTaxTransactionForLineTaxInclusive(ISAPISaleEvent saleEvent, int lineNo, bool isCollected, ISAPITaxCode taxCode, decimal taxInclusiveAmount)
        {
            CheckCreateTaxTransactionForLineParameters(lineNo, saleEvent, taxCode);
            var lines = CreateLineDataList(saleEvent);
            var taxService = Application.CreateService<ITaxServiceLocal>(CompanyFile);
            return ((ISAPITaxService) taxService).CreateTaxTransactionForLineTaxInclusive(lines, lineNo, saleEvent.DateOccurred, isCollected, taxCode, taxInclusiveAmount, saleEvent);
        }

        /// <summary>
        /// Creates a tax transaction for the specified line based solely on a given tax basis. The tax basis must be determined by the client.
        /// </summary>
        /// <param name="saleEvent">The event that contains all the lines in the itemised tax calculations.</param>
        /// <param name="lineNo">The line number on the sale voucher.</param>
        /// <param name="isCollected">Is the line tax collected.</param>
        /// <param name="taxCode">The tax code to be associated with the line.</param>
        /// <param name="taxBasis">The tax basis to which to apply the tax.</param>
        /// <returns>The tax transaction for the line.</returns>
        public ITaxTransaction CreateTaxTransactionForLineTaxBasis(ISAPISaleEvent saleEvent, int lineNo, bool isCollected, ISAPITaxCode taxCode, decimal taxBasis)
        {
            CheckCreateTaxTransactionForLineParameters(lineNo, saleEvent, taxCode);
            var lines = CreateLineDataList(saleEvent);
            var taxService = Application.CreateService<ITaxServiceLocal>(CompanyFile);

            return ((ISAPITaxService)taxService).CreateTaxTransactionForLineTaxBasis(lines, lineNo, saleEvent.DateOccurred, isCollected, taxCode, taxBasis, saleEvent);
        }

        private static void CheckCreateTaxTransactionForLineParameters(int lineNo, ISaleEvent saleEvent, ISAPITaxCode taxCode)
        {
            if (saleEvent == null)
                throw new ArgumentNullException("saleEvent");

            // Lines are indexed from zero, so the highest valid lineNo is Lines.Count - 1.
            // Negative numbers are not rejected here.
            if (lineNo > saleEvent.Lines.Count - 1)
                throw new ArgumentException("Invalid line number");

            if (taxCode == null)
                throw new ArgumentNullException("taxCode");
        }

        private static List<LineData> CreateLineDataList(ISaleEvent saleEvent)
        {
            var linesDatas = new List<LineData>();
            int i = 0;
            // The index counts every line, not only financial lines, so LineData indexes match
            // positions in saleEvent.Lines and the lineNo passed to the tax service.
            foreach (var l in saleEvent.Lines)
            {
                if (typeof (ISaleEventFinancialLine).IsAssignableFrom(l.GetType()))
                {
                    // Foreign sales base tax on the foreign amount, with a missing one counted as
                    // zero; local sales use the local amount.
                    LineData lineData = CreateLineData((ISaleEventFinancialLine) l, i, a => (!saleEvent.IsForeignSale ? a.Amount.Value : a.AmountForeign ?? 0));

                    if (lineData != null)
                        linesDatas.Add(lineData);
                }
                i++;
            }
            return linesDatas;
        }

        /// <summary>
        /// Create a LineData object.
        /// </summary>
        /// <param name="line">The sale event financial line.</param>
        /// <param name="lineIndex">Line index in lines collection</param>
        /// <param name="getAmount">Method to get the line amount relating to the type of line which is passed it</param>
        /// <returns>LineData object.</returns>
        private static LineData CreateLineData(ISaleEventFinancialLine line, int lineIndex, Func<ISaleEventFinancialLine, decimal> getAmount)
        {
            // Builds decimal 1.0 (mantissa 10, scale 1) as the unit count for lines that are not
            // inventory based; inventory lines replace it with their own UnitCount.
            var unitCount = new decimal(10, 0, 0, false, 1);
            if (typeof (IInventoryBasedEventLine).IsAssignableFrom(line.GetType()))
                unitCount = ((IInventoryBasedEventLine) line).UnitCount;

            return new LineData(lineIndex, line.AccountId.GetValueOrDefault(0), getAmount(line),
                unitCount, line.TaxTransaction, false)
            {IsTaxBasisLine = ((ISAPISaleEventFinancialLine) line).IsTaxBasePrice};
        }
    }
}
