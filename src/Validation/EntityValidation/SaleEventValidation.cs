/*
 * Business-rule checks for sale events, each with the same shape: it takes the business object and
 * a BusinessRuleArgs, returns true to pass, and on failure writes a validation code, and sometimes
 * parameters, into args.Result before returning false. The payment schedule rules share one guard:
 * an object that is not an ISAPISaleEvent, or one with no schedules, passes. The duplicate,
 * account and stock rules query repositories from the company file's repository factory, using
 * args.DataSession as the unit of work. The two unit count rules run under opposite
 * AllowNegativeInventory settings. Both build their line list through GetInventoryLines, then sum
 * unit counts per item and location before comparing them with stock on hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Huxley.VersionIndependent.Utilities;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.Validation.EntityValidation.SaleEvent.TimeBilling;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;
using EntityStates = VALNEVIK.Huxley.BusinessLayer.API.EntityStates;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class SaleEventValidation
    {
        // Payment schedule installment count range
        private const int MinPaymentScheduleInstallments = 2;
        /// <summary>
        /// Together with the minimum, this gives an inclusive range: a schedule with 2 to 12
        /// installments passes, while 1 or 13 fails.
        /// </summary>
        private const int MaxPaymentScheduleInstallments = 12;

        /// <summary>
        /// Number of distinct item and location groups above which ValidateUnitCount loads selling
        /// unit factors in one bulk query instead of one query per item. With 10 groups it stays on
        /// the per-item path; with 11 it uses the bulk cache.
        /// </summary>
        private const int LINE_THRESHOLD = 10;

        /// <summary>
        /// Checks only how many installments there are, not their amounts or dates. A null or empty
        /// list means the sale has no schedule, so it passes. Example: a single installment fails
        /// with parameter 1, and twelve installments pass.
        /// </summary>
        public static bool ValidationPaymentSchedulesTerms(object businessObject, BusinessRuleArgs args)
        {
            var saleEvent = businessObject as ISAPISaleEvent;
            if (saleEvent == null)
                return true;

            var schedules = saleEvent.PaymentSchedules;
            if (schedules == null || schedules.Count == 0)
                return true;

            if (schedules.Count < MinPaymentScheduleInstallments
                || schedules.Count > MaxPaymentScheduleInstallments)
            {
                args.Result.Code = ValidationCodes.PaymentScheduleInstallmentsOutOfRange;
                args.Result.Parameters = new object[] { schedules.Count };
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares the amount still owed on the sale with the amount still outstanding across its
        /// installments. On a mismatch it reports both rounded values as parameters, expected first
        /// and then the schedule's value.
        /// </summary>
        public static bool ValidationPaymentSchedulesBalanceMismatch(object businessObject, BusinessRuleArgs args)
        {
            var saleEvent = businessObject as ISAPISaleEvent;
            if (saleEvent == null)
                return true;

            var schedules = saleEvent.PaymentSchedules;
            if (schedules == null || schedules.Count == 0)
                return true;

            // Allocation offsets transaction receivable; paid-to-date applies only when re-editing an existing sale.
            var allocatedAmount = saleEvent.AllocatedAmount;
            // A sale that has not been saved yet has no recorded payments, so nothing is
            // subtracted for it.
            decimal _paidToDate = saleEvent.IsNew ? 0.00M : saleEvent.PaidToDate.ValueInLocalCurrency;

            // Example: amount 100, tax 10, paid to date 30 and allocated 0 give an expected
            // receivable of 80.
            decimal expectedReceivable =
                saleEvent.Amount.ValueInLocalCurrency +
                saleEvent.EffectiveTaxAmount.ValueInLocalCurrency -
                _paidToDate -
                allocatedAmount.ValueInLocalCurrency;

            // Each installment contributes its receivable minus what has already been received on
            // it. Example: two installments of 55, with 30 received on the first, give 110 - 30 =
            // 80, which matches the example above.
            decimal scheduleReceivable = schedules.Sum(s => s.ReceivableAmount) - schedules.Sum(s => s.ReceivedAmount);

            // Both sides go through the same rounding routine before the exact comparison, and the
            // rounded values are the ones reported.
            decimal roundedExpected = RoundingUtility.RoundLocalCurrency(expectedReceivable);
            decimal roundedSchedule = RoundingUtility.RoundLocalCurrency(scheduleReceivable);

            if (roundedExpected == roundedSchedule)
                return true;

            args.Result.Code = ValidationCodes.PaymentScheduleBalanceMismatch;
            args.Result.Parameters = new object[] { roundedExpected, roundedSchedule };
            return false;
        }

        /// <summary>
        /// Flags every installment whose receivable is zero or negative, rather than stopping at
        /// the first one. The installment numbers become the result parameters. Example:
        /// receivables 50, 0 and -5 on installments 1 to 3 report 2 and 3.
        /// </summary>
        public static bool ValidationPaymentSchedulesReceivableAmountGreaterThanZero(object businessObject, BusinessRuleArgs args)
        {
            var saleEvent = businessObject as ISAPISaleEvent;
            if (saleEvent == null)
                return true;

            var schedules = saleEvent.PaymentSchedules;
            if (schedules == null || schedules.Count == 0)
                return true;

            var invalidSchedules = schedules
                .Where(s => s.ReceivableAmount <= 0.00M)
                .Select(s => s.InstallmentNumber)
                .ToList();

            if (invalidSchedules.Count == 0)
                return true;

            args.Result.Code = ValidationCodes.PaymentScheduleReceivableAmountNotGreaterThanZero;
            args.Result.Parameters = invalidSchedules.Cast<object>().ToArray();
            return false;
        }

        /// <summary>
        /// Unlike the balance check, this ignores paid and allocated amounts. It compares the gross
        /// transaction total with the sum of installment receivables. Example: amount 100 and tax
        /// 10 against receivables of 60 and 50 pass. Receivables of 60 and 40 fail, reporting 110
        /// and 100.
        /// </summary>
        public static bool ValidationPaymentSchedulesReceivableAmountMismatch(object businessObject, BusinessRuleArgs args)
        {
            var saleEvent = businessObject as ISAPISaleEvent;
            if (saleEvent == null)
                return true;

            var schedules = saleEvent.PaymentSchedules;
            if (schedules == null || schedules.Count == 0)
                return true;

            decimal expectedTransactionTotal =
                saleEvent.Amount.ValueInLocalCurrency +
                saleEvent.EffectiveTaxAmount.ValueInLocalCurrency;

            decimal scheduleTotal = schedules.Sum(s => s.ReceivableAmount);

            decimal roundedTransaction = RoundingUtility.RoundLocalCurrency(expectedTransactionTotal);
            decimal roundedSchedule = RoundingUtility.RoundLocalCurrency(scheduleTotal);

            if (roundedTransaction == roundedSchedule)
                return true;

            args.Result.Code = ValidationCodes.PaymentScheduleReceivableTotalMismatch;
            args.Result.Parameters = new object[] { roundedTransaction, roundedSchedule };
            return false;
        }

        public static bool ValidationPaymentSchedulesDueDate(object businessObject, BusinessRuleArgs args)
        {
            var saleEvent = businessObject as ISAPISaleEvent;
            if (saleEvent == null)
                return true;

            var schedules = saleEvent.PaymentSchedules;
            if (schedules == null || schedules.Count == 0)
                return true;

            // Directly-populated per-installment due dates must be strictly increasing.
            // Null rows fall in their natural order as long as dated neighbours also progress.
            var orderedSchedules = schedules.OrderBy(s => s.InstallmentNumber).ToList();

            // Example with day numbers: installments 1 to 4 dated day 10, none, day 5 and day 20.
            // Installment 2 is skipped. Installment 3 is flagged because day 5 is not after day
            // 10. Installment 4 is compared with day 10 and passes.
            var violatingInstallments = new List<int>();
            DateTime? previousDueDate = null;

            for (int i = 0; i < orderedSchedules.Count; i++)
            {
                var current = orderedSchedules[i];
                if (!current.DueDate.HasValue) continue;

                // Equal dates also fail. A flagged installment does not update previousDueDate, so
                // later installments are still measured against the last accepted date.
                if (previousDueDate.HasValue && current.DueDate <= previousDueDate)
                {
                    violatingInstallments.Add(current.InstallmentNumber);
                    continue;
                }

                previousDueDate = current.DueDate;
            }

            if (violatingInstallments.Count == 0)
                return true;

            args.Result.Code = ValidationCodes.PaymentScheduleDueDateNotIncreasing;
            args.Result.Parameters = violatingInstallments.Cast<object>().ToArray();
            return false;
        }

        /// <summary>
        /// The method restriction applies only to sales that carry a payment schedule; a sale
        /// without one passes whatever its online payment method. No parameters are set on failure.
        /// </summary>
        public static bool ValidationPaymentSchedulesOnlinePaymentMethodOn(object businessObject, BusinessRuleArgs args)
        {
            var saleEvent = businessObject as ISAPISaleEvent;
            if (saleEvent == null)
                return true;

            var schedules = saleEvent.PaymentSchedules;
            if (schedules == null || schedules.Count == 0)
                return true;

            // OnlinePaymentMethod == null is the v1 default (PaymentToken), which is in the allowed list.
            var effectiveValue = saleEvent.OnlinePaymentMethod ?? (int)sdOnlinePaymentMethodType.PaymentToken;
            if (effectiveValue == (int)sdOnlinePaymentMethodType.PaymentToken)
                return true;

            args.Result.Code = ValidationCodes.PaymentScheduleOnlinePaymentMethodNotSupported;
            return false;
        }

        /// <summary>
        /// Runs only when duplicate warnings are enabled and the warning type covers invoice
        /// numbers. The sale's EventId is then checked against other sale events, then sale quotes,
        /// then sale orders. The first hit returns DuplicateSaleInvoiceNumber, and later sources
        /// are not queried.
        /// </summary>
        public static bool ValidationDuplicateSaleInvoice(object businessObject, BusinessRuleArgs args)
        {
            var preferences = args.Context.Preferences;
            var warnDuplicateInvoice = preferences.WarnDuplicateInvoice;
            var warningType = preferences.DuplicateSaleWarningType;
            var shouldWarn = warningType == PreferencesWarnForDuplicateOnSaleAction.InvoiceNumber
                || warningType == PreferencesWarnForDuplicateOnSaleAction.InvoiceNumberOrCustomerPO;
            if (warnDuplicateInvoice && shouldWarn)
            {
                var companyFile = (ISAPICompanyFile)args.CompanyFile;
                var saleEvent = (ISAPISaleEvent)businessObject;
                var uow = (IUnitOfWork)args.DataSession;

                // The sale's own Id is passed alongside the number, unlike the quote check below,
                // which takes only the number.
                var uniqueKeyExists =
                    ((ISaleEventRepository)companyFile.RepositoryFactory.GetRepository<ISAPISaleEvent>())
                    .IsDuplicateEventId(uow, saleEvent.EventId, saleEvent.Id);

                if (uniqueKeyExists)
                {
                    args.Result.Code = ValidationCodes.DuplicateSaleInvoiceNumber;
                    return false;
                }

                uniqueKeyExists =
                    ((ISaleQuoteRepository)companyFile.RepositoryFactory.GetRepository<ISAPISaleQuote>())
                    .EventIdExists(uow, saleEvent.EventId);

                if (uniqueKeyExists)
                {
                    args.Result.Code = ValidationCodes.DuplicateSaleInvoiceNumber;
                    return false;
                }

                // A sale with no source order passes 0 as the order id to compare against.
                uniqueKeyExists =
                    ((ISaleOrderRepository)companyFile.RepositoryFactory.GetRepository<ISAPISaleOrder>())
                    .IsDuplicateEventId(uow, saleEvent.EventId, saleEvent.SourceSaleOrderId.GetValueOrDefault(0));

                if (uniqueKeyExists)
                {
                    args.Result.Code = ValidationCodes.DuplicateSaleInvoiceNumber;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs when duplicate warnings are enabled and the warning type covers customer PO
        /// numbers. It also requires a card and a non-empty reference. Each repository returns a
        /// message string, and a non-empty string means a duplicate was found. The PO reference and
        /// that message become the two result parameters. Sale events, quotes and orders are
        /// checked in that order, and the search stops at the first hit.
        /// </summary>
        public static bool ValidationDuplicateCustomerPO(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var saleEvent = (ISaleEvent)businessObject;
            var uow = (IUnitOfWork)args.DataSession;
            var preferences = args.Context.Preferences;
            var warnDuplicateInvoice = preferences.WarnDuplicateInvoice;
            var warningType = preferences.DuplicateSaleWarningType;
            var shouldWarn = warningType == PreferencesWarnForDuplicateOnSaleAction.CustomerPO
                || warningType == PreferencesWarnForDuplicateOnSaleAction.InvoiceNumberOrCustomerPO;
            if (warnDuplicateInvoice && shouldWarn)
            {
                if (saleEvent.CardId.HasValue && !string.IsNullOrEmpty(saleEvent.ReferenceForCard))
                {
                    var warningMessage =
                        ((ISaleEventRepository)companyFile.RepositoryFactory.GetRepository<ISAPISaleEvent>()).IsDuplicateCustomerPo(
                            uow, saleEvent.CardId.Value, saleEvent.ReferenceForCard, saleEvent.Id);
                    if (!string.IsNullOrEmpty(warningMessage))
                    {
                        args.Result.Code = ValidationCodes.DuplicateSaleCustomerPONumber;
                        args.Result.Parameters = new object[] { saleEvent.ReferenceForCard, warningMessage };
                        return false;
                    }

                    warningMessage =
                        ((ISaleQuoteRepository)companyFile.RepositoryFactory.GetRepository<ISAPISaleQuote>())
                        .GetDuplicateItemByCustomerPO(uow, saleEvent.CardId.Value, saleEvent.ReferenceForCard);
                    if (!string.IsNullOrEmpty(warningMessage))
                    {
                        args.Result.Code = ValidationCodes.DuplicateSaleCustomerPONumber;
                        args.Result.Parameters = new object[] { saleEvent.ReferenceForCard, warningMessage };
                        return false;
                    }

                    warningMessage =
                        ((ISaleOrderRepository)companyFile.RepositoryFactory.GetRepository<ISAPISaleOrder>())
                        .GetDuplicateItemByCustomerPO(uow, saleEvent.CardId.Value, saleEvent.ReferenceForCard);
                    if (!string.IsNullOrEmpty(warningMessage))
                    {
                        args.Result.Code = ValidationCodes.DuplicateSaleCustomerPONumber;
                        args.Result.Parameters = new object[] { saleEvent.ReferenceForCard, warningMessage };
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Passes only when the event has an account and that account is of type Asset.
        /// </summary>
        public static bool ValidationAssetAccountWarning(object businessObject, BusinessRuleArgs args)
        {
            var businessEvent = (IBaseTransferEvent)businessObject;

            if (businessEvent.AccountId.HasValue)
            {
                var uow = (IUnitOfWork)args.DataSession;

                var isAssetAccount =
                    ((IAccountRepository)((ISAPICompanyFile)args.CompanyFile).RepositoryFactory
                        .GetRepository<ISAPIAccount>()).IsAccountType(uow, businessEvent.AccountId.Value,
                            new[] { AccountType.Asset });

                if (isAssetAccount)
                    return true;
            }

            // Reached both when no account is set and when the account is not an asset account.
            args.Result.Code = ValidationCodes.SaleEventNonAssetWarning;
            return false;
        }

        /// <summary>
        /// Passes only when the event's account equals the account configured for the EarnedRevenue
        /// default setting. SingleOrDefault requires that at most one such setting exists in the
        /// context.
        /// </summary>
        public static bool ValidationTradeDebtorAccount(object businessObject, BusinessRuleArgs args)
        {
            var businessEvent = (IBaseTransferEvent)businessObject;

            var defaultAccount =
                args.Context.DefaultAccounts.Where(a => a.SettingType == DefaultAccountSettingType.EarnedRevenue)
                    .SingleOrDefault();

            if (businessEvent.AccountId == defaultAccount.AccountId)
                return true;

            args.Result.Code = ValidationCodes.SaleEventNonTradeDebtorAccountWarning;
            return false;
        }

        /// <summary>
        /// Applies only when negative inventory is allowed. Instead of stopping at the first
        /// shortfall, it collects every item and location that would go below zero. It then reports
        /// them together, with Error severity, as one list parameter.
        /// </summary>
        public static bool ValidateUnitCountForNegativeInventory(object businessObject, BusinessRuleArgs args)
        {
            if (!args.Context.Preferences.AllowNegativeInventory)
                return true;

            var saleEvent = (ISaleEvent)businessObject;
            bool allNegativeQuantitiesPassed = true;
            var unitOfWork = (IUnitOfWork)args.DataSession;
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var poolRepo =
                (IInventoryPoolRepository)companyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>();
            var itemRepo = (IItemRepository)companyFile.RepositoryFactory.GetRepository<ISAPIItem>();
            var locationRepo =
                (ILocationRepository)companyFile.RepositoryFactory.GetRepository<ISAPILocation>();
            var inventoryLines = new List<ISaleEventItemLine>();
            var persistedSaleEvent = (ISAPISaleEvent)saleEvent;
            GetInventoryLines(companyFile, unitOfWork, persistedSaleEvent.Id,
                saleEvent.Lines.OfType<ISaleEventItemLine>(), inventoryLines, persistedSaleEvent.IsNew);

            // Sums unit counts per item and location pair, dropping lines that lack either.
            // Example: two lines for item 7 at location 1 with 3 and 2 units become one group with
            // a count of 5.
            var itemLines =
                from l in inventoryLines
                where l.ItemId.HasValue && l.LocationId.HasValue
                group l.UnitCount by new { ItemId = l.ItemId, LocationId = l.LocationId }
                into newKey
                select new { Key = newKey.Key, Count = newKey.Sum()};

            var invalidLines = new List<IInventoryValidationResult>();
            // The multi-location variants of the codes are chosen when more than one location
            // exists.
            bool multiLocation = locationRepo.ItemCount(unitOfWork) > 1;
            var hasPersistedInventoryReversal = persistedSaleEvent.InventoryReversalBusinessEventId.HasValue;
            var itemId = 0;
            var numberOfItemsPerSellingUnit = 1.0;
            var isInventoryItem = false;

            // Groups are ordered by item so that the inventory flag and the selling unit factor
            // are fetched once per item, not once per group.
            foreach (var group in itemLines.OrderBy(g => g.Key.ItemId))
            {
                if (group.Key.ItemId != itemId)
                {
                    itemId = group.Key.ItemId.Value;
                    isInventoryItem = itemRepo.IsItemExistIsInventoriedItem(unitOfWork, itemId);
                        
                    if (isInventoryItem)
                        numberOfItemsPerSellingUnit = itemRepo.GetNumberItemsPerSellingUnit(unitOfWork, itemId);
                }
                
				// Once an item has been flagged at one location, its remaining locations are
				// skipped, so each item appears at most once in the result list.
				if (invalidLines.Any(l => l.ItemId == itemId))
					continue;

                if (isInventoryItem)
                {
                    var quantityAvailable = poolRepo.GetQuantityOnHandByItemAndLocation(unitOfWork, itemId,
                        group.Key.LocationId.Value);
                    // The unit count is converted to stock units by the item's factor. Example: 10
                    // on hand, count 4 and factor 3 leave 10 - 12 = -2, so the pair is flagged.
                    var remainingQty = quantityAvailable - ((double) group.Count*numberOfItemsPerSellingUnit);

                    if (remainingQty < 0 && remainingQty < quantityAvailable)
                    {
                        args.Result.Severity = Severity.Error;
                        args.Result.BusinessObject = inventoryLines[0];

                        // The code is picked from two flags that stay fixed for the whole call, so
                        // every flagged group writes the same code. Example: a sale with a
                        // persisted inventory reversal and three locations gives
                        // InventoryReversalNegativeInventoryItemsMultiLocations.
                        args.Result.Code = hasPersistedInventoryReversal
                            ? (multiLocation
                                ? ValidationCodes.InventoryReversalNegativeInventoryItemsMultiLocations
                                : ValidationCodes.InventoryReversalNegativeInventoryItems)
                            : (multiLocation
                                ? ValidationCodes.NegativeInventoryItemsMultiLocations
                                : ValidationCodes.NegativeInventoryItems);

                        invalidLines.Add(new BusinessLayer.Entities.InventoryValidationResult()
                        {
                            ItemId = itemId,
                            LocationId = group.Key.LocationId.Value
                        });
                        allNegativeQuantitiesPassed = false;
                    }
                }
            }

            // Parameters are set once after the loop, so the list holds every flagged pair.
            if (!allNegativeQuantitiesPassed)
            {
                args.Result.Parameters = new object[] { invalidLines };
            }

            return allNegativeQuantitiesPassed;
        }

        /// <summary>
        /// Validation of unit count
        /// </summary>
        ///   <param name="businessObject"></param>
        ///   <param name="args"></param>
        /// <returns></returns>
        public static bool ValidateUnitCount(object businessObject, BusinessRuleArgs args)
        {
            // Applies only when negative inventory is disallowed, the opposite condition to
            // ValidateUnitCountForNegativeInventory. At most one of the two rules checks stock for
            // a given preference. This rule fails on the first group that would go below zero.
            if (args.Context.Preferences.AllowNegativeInventory)
                return true;

            var saleEvent = (ISaleEvent)businessObject;
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var unitOfWork = (IUnitOfWork)args.DataSession;

            var poolRepo =
                (IInventoryPoolRepository)companyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>();
            var itemRepo = (IItemRepository)companyFile.RepositoryFactory.GetRepository<ISAPIItem>();
            var locationRepo =
                (ILocationRepository)companyFile.RepositoryFactory.GetRepository<ISAPILocation>();
            var inventoryLines = new List<ISaleEventItemLine>();
            var persistedSaleEvent = (ISAPISaleEvent)saleEvent;
            GetInventoryLines(companyFile, unitOfWork, persistedSaleEvent.Id,
                saleEvent.Lines.OfType<ISaleEventItemLine>(), inventoryLines, persistedSaleEvent.IsNew);

            // When inserting a batch of lines for the same item and location, and where the sum of quantities
            // exceeds the quantity in the inventory pool, the modal shows up even when the total for the source location does not exceed.
            // Solution: Group the transactions by Item and Location. 
            var itemLines =
                from l in inventoryLines
                where l.ItemId.HasValue && l.LocationId.HasValue
                group l.UnitCount by new { ItemId = l.ItemId, LocationId = l.LocationId }
                    into newKey
                    select new { Key = newKey.Key, Count = newKey.Sum() };

            var itemId = 0;
            var numberOfItemsPerSellingUnit = 1.0;
            var negativeQuantitiesPassed = false;
            var isInventoryItem = false;
            var multiLocation = locationRepo.ItemCount(unitOfWork) > 1;

            // One-shot cache of SellingUnitQuantity per distinct item. Only worth the query
            // when there are too many distinct items that would otherwise trigger per-item
            // GetNumberItemsPerSellingUnit calls. Kept at a "whale-sized" threshold so typical
            // invoices stay on the per-item single-row path.
            var bulkNumberItemsPerSellingUnitCache = itemLines.Count() > LINE_THRESHOLD
                ? itemRepo.GetSoldItemWithNumberItemsPerSellingUnit(unitOfWork)
                : null;

            // Same per-item caching as in ValidateUnitCountForNegativeInventory. When the bulk
            // cache exists, the factor comes from it instead of a query per item.
            foreach (var group in itemLines.OrderBy(g => g.Key.ItemId))
            {
                if (group.Key.ItemId != itemId)
                {
                    itemId = group.Key.ItemId.Value;
                    isInventoryItem = itemRepo.IsItemExistIsInventoriedItem(unitOfWork, itemId);
                    
                    if (isInventoryItem)
                    {
                        if (bulkNumberItemsPerSellingUnitCache == null)
                        {
                            numberOfItemsPerSellingUnit = itemRepo.GetNumberItemsPerSellingUnit(unitOfWork, itemId);
                        }
                        else if (!bulkNumberItemsPerSellingUnitCache.TryGetValue(itemId, out numberOfItemsPerSellingUnit))
                        {
                            // Not found in cache (shouldn't happen under the filter, but
                            // defend against any repository-level divergence).
                            numberOfItemsPerSellingUnit = 1.0;
                        }
                    }
                }

                if (isInventoryItem)
                {
                    var quantityAvailable = poolRepo.GetQuantityOnHandByItemAndLocation(unitOfWork, itemId,
                        group.Key.LocationId.Value);
                    var remainingQty = quantityAvailable - ((double) group.Count*numberOfItemsPerSellingUnit);
                    // The first shortfall returns at once, so later groups are not checked and
                    // only one line is reported.
                    if (remainingQty < 0)
                    {
                        // The reported line is the first one matching the group. For an already
                        // saved sale this can be a line rebuilt from stored inventory
                        // transactions, because GetInventoryLines adds those before the current
                        // lines.
                        args.Result.BusinessObject =
                            inventoryLines.First(
                                l =>
                                    l.ItemId == group.Key.ItemId &&
                                    l.LocationId == group.Key.LocationId);

                        // If this is an inventory reversal, don't give them the option to roll back.
                        if (persistedSaleEvent.InventoryReversalBusinessEventId.HasValue)
                        {
                            args.Result.Code = multiLocation
                                ? ValidationCodes.InventoryReversalNegativeStockItemsMultiLocations
                                : ValidationCodes.InventoryReversalNegativeStockItems;
                            return false;
                        }
                        // The ordinary stock codes are used when the sale has no inventory
                        // reversal.
                        args.Result.Code = multiLocation
                            ? ValidationCodes.NegativeStockItemsMultiLocations
                            : ValidationCodes.NegativeStockItems;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Dummy validation for sample
        /// </summary>
        ///   <param name="businessObject"></param>
        ///   <param name="args"></param>
        /// <returns></returns>
        public static bool ValidateCurrentValue(object businessObject, BusinessRuleArgs args)
        {
            // Returns true in every case, so this rule never fails.
            return true;
        }

        /// <summary>
        /// Fills theLines in place; both callers pass an empty list. For a sale that has been saved
        /// before, it first adds lines rebuilt from the inventory transactions recorded under the
        /// event id. It then appends the sale's current item lines, so the caller's grouping sums
        /// both sets.
        /// </summary>
        public static void GetInventoryLines(ISAPICompanyFile companyFile, IUnitOfWork uow, int businessEventId,
            IEnumerable<ISaleEventItemLine> transactionLine, IList<ISaleEventItemLine> theLines, bool isNew)
        {
            if (!isNew)
            {
                // Populate Unit Count from Inventory Transactions
                var repo = (IInventoryPoolRepository)companyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>();
                var inventoryTransactionRepo =
                    (IInventoryTransactionRepository)
                        companyFile.RepositoryFactory.GetRepository<ISAPIInventoryTransaction>();
                var repoSaleEvent =
                    (ISaleEventRepository)companyFile.RepositoryFactory.GetRepository<ISAPISaleEvent>();
                // Transactions are ordered by item so that the selling unit factor is fetched once
                // per run of the same item.
                var transactions =
                    inventoryTransactionRepo.GetTransactionsByEventId(uow, businessEventId).OrderBy(l => l.ItemId);
                var poolsForInvoice =
                    repo.GetInventoryPoolsByInventoryTransactionBusinessEventId(uow, businessEventId).ToList();
                var itemRepo = (IItemRepository)companyFile.RepositoryFactory.GetRepository<ISAPIItem>();
                // Maps each inventory pool id to its location. Grouping first collapses repeated
                // rows for the same pool and location before the dictionary is built.
                var locationByPool =
                    poolsForInvoice.GroupBy(x => new { x.Id, x.LocationId })
                                   .ToDictionary(k => k.Key.Id, v => v.Key.LocationId);

                int itemId = 0;
                double numberOfItemsPerSellingUnit = 1.0;
                foreach (var transaction in transactions)
				{
					if (transaction.ItemId != itemId)
					{
						itemId = transaction.ItemId;
                        numberOfItemsPerSellingUnit = itemRepo.GetNumberItemsPerSellingUnit(uow, itemId);
					}
                    var newLine = repoSaleEvent.GetNewItemLine();
                    newLine.ItemId = transaction.ItemId;
                    // Recorded quantities are divided by the factor to get selling units, which
                    // the callers multiply back. Example: quantity 12 with factor 4 gives a unit
                    // count of 3.
                    newLine.UnitCount = (decimal)(transaction.Quantity/numberOfItemsPerSellingUnit);
                    // Every transaction's pool must be among the pools returned for this event;
                    // otherwise the dictionary indexer throws.
                    newLine.LocationId = locationByPool[transaction.InventoryPoolId];
                    theLines.Add(newLine);
                }
            }

            // The current lines are appended in every case, including new sales that have no
            // recorded transactions.
            transactionLine.ToList().ForEach(theLines.Add);
        }

        /// <summary>
        /// A sale without a card passes, and so does a card id that resolves to no card. A customer
        /// passes unless its selling details are on hold. An employee always passes, and any other
        /// card type fails with SaleIsNotWithCustomerOrCardOnHold.
        /// </summary>
        public static bool ValidateCard(object businessObject, BusinessRuleArgs args)
        {
            var businessEvent = (IBaseTransferEvent)businessObject;
            if (businessEvent.CardId == null) return true;

            var card = args.Context.GetObjectById<IIntCardService, ICard>(args.DataSession, businessEvent.CardId.Value);
            if (card != null)
            {
                switch (card.Type)
                {
                    case CardType.Customer:
                        if (((ICustomer)card).SellingDetails.IsOnHold)
                        {
                            args.Result.Code = ValidationCodes.SaleEventCustomerIsOnHold;
                            return false;
                        }
                        return true;
                    case CardType.Employee:
                        return true;
                    default:
                        args.Result.Code = ValidationCodes.SaleIsNotWithCustomerOrCardOnHold;
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Validation for checking single freight line for Service Business
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static bool ValidationSingleFreightLine(object businessObject, BusinessRuleArgs args)
        {
            // Counts lines of the freight line type; zero or one passes.
            var saleEvent = (ISaleEvent)businessObject;
            //Check for Freight line. If there's more than 1 Freight line, the validation fails
            if (saleEvent.Lines.OfType<ISaleEventFreightLine>().Count() > 1)
            {
                args.Result.Code = ValidationCodes.SaleEventSingleFreightLine;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validation for checking single historical line and no other line type for Service Business
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static bool ValidationSingleHistoricalLineAndNoOtherLineType(object businessObject, BusinessRuleArgs args)
        {
            // Fails when there is more than one historical line, or a historical line together
            // with any other line. Example: one historical line plus one item line makes
            // Lines.Count 2, so it fails.
            var saleEvent = (ISaleEvent)businessObject;
            var historicalLine = saleEvent.Lines.OfType<ISaleEventHistoricalLine>();
            if (historicalLine.Count() > 1 || (historicalLine.Count() != 0 && saleEvent.Lines.Count > 1))
            {
                args.Result.Code = ValidationCodes.AllowOnlySingleHistoricalLineInTimeBilling;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs only when credit limit warnings are on and the card is a customer with a positive
        /// credit limit. The amount checked is the customer's current balance, or 0 when none is
        /// found, plus this sale's amount and tax. The rule fails only when the limit is below that
        /// amount.
        /// </summary>
        public static bool ValidationCreditLimit(object businessObject, BusinessRuleArgs args)
        {
            bool returnValue = true;
            var companyPrefs = args.Context.Preferences;
            if (companyPrefs.UseCreditLimitWarning)
            {
                var saleEvent = (ISaleEvent)businessObject;
                if (saleEvent.CardId.HasValue)
                {
                    var customerCard =
                            args.Context.GetObjectById<ISAPICardService, ICard>(args.DataSession, saleEvent.CardId.Value) as ICustomer;
                    // The as cast yields null for cards that are not customers, so those sales
                    // pass.
                    if (customerCard != null 
                        && customerCard.SellingDetails != null 
                        && customerCard.SellingDetails.CreditLimit.Value > 0)
                    {
                        var companyFile = (ISAPICompanyFile) args.CompanyFile;
                        var customerBalance =
                            (ISAPICardBalanceAndHistory)
                                ((ICardBalanceAndHistoryService)((ICompanyFile)companyFile).Application.CreateService<ISAPICardBalanceAndHistoryService>((ICompanyFile)companyFile))
                                    .GetItemByCardId(saleEvent.CardId.Value);
                        
                        var amountToCheck = (customerBalance != null ? customerBalance.CurrentBalance : 0) + 
                            saleEvent.Amount.Value + saleEvent.EffectiveTaxAmount.Value;

                        // Equality passes. Example: limit 1000, balance 900, amount 90 and tax 9
                        // give 999 and pass; tax of 11 gives 1001 and fails.
                        if (customerCard.SellingDetails.CreditLimit.Value < amountToCheck)
                        {
                            args.Result.Code = ValidationCodes.CreditLimitWarning;
                            returnValue = false;
                        }
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Passes only when the properties hold a "Layout" entry whose text parses as a
        /// SaleLayoutType, and the parsed value is not -1. A missing entry or unparseable text
        /// fails. Enum.TryParse also accepts numeric text, so "-1" parses and then fails the final
        /// check.
        /// </summary>
        public static bool ValidationLayout(object businessObject, BusinessRuleArgs args)
        {
            var properties = ((ISaleEvent) businessObject).Properties;

            if (properties.ContainsKey("Layout"))
            {
                var layoutString = Convert.ToString(properties["Layout"].Value);
                var layoutType = SaleLayoutType.Item;

                if (Enum.TryParse(layoutString, out layoutType))
                {
                    return (int)layoutType != -1;
                }
            }

            return false;
        }

        public static bool ValidationLayoutTypes(object businessObject, BusinessRuleArgs args)
        {
            /* Check distinct Line Types in each SaleEvent
             * Format: | Item - IL || Finance - Misc - FL - CL || SL || THL || PSL |
             * Posible cases:
             * Item and/or Finance and/or Misc and/or FL and/or CL and/or SL and/or PSL -> Simple - SimpleItem - SimpleFinance - SimpleFinanceItem - Hybrid Layout
             * Item and/or Finance and/or Misc and/or FL and/or CL and/or THL             -> Simple - SimpleItem - SimpleFinance - SimpleFinanceItem - TimeBilling
             * THL                                                                        -> All Layout
             * 
             * FL is a type of Misc
             * SaleEvent Can have at most 1 Timebilling line     
             * Any case where there is just 1 firm, can not have other case
             * ex: 'Item and/or Finace' not allow THL, SL, PSL
             * ex: 'SimpleItem, Simple, SimpleFinance, SimpleFinanceItem' only allow 1 line type that   
             */

            // Check line type
            var lines = ((ISaleEvent) businessObject).Lines.Where(t => t.GetType().GetInterface("ISaleEventFinancialLine", false) != null).Cast<SaleEventFinancialLine>().Distinct(new SaleEventFinanceLineComparer()).ToList();
            // Each flag is true when at least one line of that class, or of a class derived from
            // it, is present among the financial lines.
            var hasTimebillingLine = lines.OfType<SaleEventTimeBillingLine>().Any();
            var hasMiscLine = lines.OfType<SaleEventMiscellaneousLine>().Any();
            var hasProfessionalLine = lines.OfType<SaleEventProfessionalLine>().Any();
            var hasSimpleLine = lines.OfType<SaleEventLine>().Any();
            var hasItemLine = lines.OfType<SaleEventItemLine>().Any();
            var includeItemOnTimeBilling = args.Context.UserPreferences.IncludeItemsonTimeBillingInvoices;
            var isUsingHybridLayout = args.Context.Preferences.UseHybridLayout;

            // Each entry stands for a group of line kinds that may not be mixed with another
            // group. The sale fails when more than one entry is true. Misc and professional lines
            // are always groups of their own.
            var firms = new List<bool>() {hasMiscLine, hasProfessionalLine};
            // Time billing lines become a separate group only for a new sale that has no source
            // order, quote or template and is used while items are excluded from time billing
            // invoices. In every other case they share a group with item lines.
            if (!includeItemOnTimeBilling && ((ISaleEvent) businessObject).IsNew
                && !((ISAPISaleEvent) businessObject).SourceSaleOrderId.HasValue 
                && !((ISAPISaleEvent) businessObject).SourceSaleQuoteId.HasValue
                && !((ISAPISaleEvent) businessObject).SourceTemplateId.HasValue)
            {
                firms.Add(hasTimebillingLine);
                if (isUsingHybridLayout)
                {
                    // With the hybrid layout, item and simple lines form one group. Without it,
                    // they are separate groups.
                    firms.Add(hasItemLine || hasSimpleLine);
                }
                else
                {
                    firms.Add(hasItemLine);
                    firms.Add(hasSimpleLine);
                }
            }
            else
            {
                if (isUsingHybridLayout)
                {
                    firms.Add(hasTimebillingLine || hasItemLine || hasSimpleLine);
                }
                else
                {
                    // Example: time billing and item lines together set only this entry and pass.
                    // Adding a misc line makes two entries true and fails.
                    firms.Add(hasTimebillingLine || hasItemLine);
                    firms.Add(hasSimpleLine);
                }
            }
            //--------------------------------------------------------
            if (firms.Count(t => t) > 1)
            {
                args.Result.Code = ValidationCodes.SaleEventLayoutTypeInconsistency;
                return false;
            }
            //--------------------------------------------------------
            return true;
        }

        /// <summary>
        /// Two financial lines count as equal when they have the same runtime type.
        /// </summary>
        private class SaleEventFinanceLineComparer : IEqualityComparer<SaleEventFinancialLine>
        {
            public bool Equals(SaleEventFinancialLine x, SaleEventFinancialLine y)
            {
                return x.GetType().Equals(y.GetType());
            }

            public int GetHashCode(SaleEventFinancialLine obj)
            {
                return obj.GetHashCode();
            }
        }
    }
}
