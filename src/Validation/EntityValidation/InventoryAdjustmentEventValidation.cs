/*
 * Business-rule checks for inventory adjustment events. Each check takes the event and the rule
 * args and returns false with a code on args.Result when quantity on hand or stock value would end
 * up inconsistent. All three first call GetInventoryLines. For a saved event, that method turns
 * the stored inventory transactions into negated lines and then appends the event's current lines,
 * so a group's sum is the net change against stock that already includes the saved event. The two
 * unit-count checks group by item and location, and the negative-inventory preference decides
 * which of them applies. The value check groups by item only.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Core.ValueTypes;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Events;
using VALNEVIK.Huxley.BusinessLayer.Lines;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{

    public static class InventoryAdjustmentEventValidation
    {
        #region FBA change

        /// <summary>
        /// Runs only when negative inventory is allowed, and then flags an item and location only
        /// where the adjustment pushes quantity further below zero. Unlike ValidateUnitCount it
        /// does not stop at the first failure. It gathers every flagged pair into itemCodes and
        /// passes that list as the single result parameter, while Code and BusinessObject describe
        /// the last pair flagged.
        /// </summary>
        public static bool ValidateUnitCountForNegativeInventory(object businessObject, BusinessRuleArgs args)
        {
            // When negative inventory is disallowed, ValidateUnitCount applies instead, so this
            // rule passes.
            if(args.Context.Preferences.AllowNegativeInventory == false)
                return true;

            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var session = (IUnitOfWork)args.DataSession;
            var adjustment = (IInventoryAdjustmentEvent)businessObject;

            var itemRepository = (IItemRepository)companyFile.RepositoryFactory.GetRepository<ISAPIItem>();
            var inventoryPoolRepository = (IInventoryPoolRepository)companyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>();
            var locationRepository = (ILocationRepository)companyFile.RepositoryFactory.GetRepository<ISAPILocation>();

            IList<IInventoryAdjustmentEventLine> theLines = new List<IInventoryAdjustmentEventLine>();
            // For a saved event, theLines begins with the stored transactions negated, so the sums
            // below are net changes rather than raw line totals.
            GetInventoryLines(companyFile, session, adjustment.Id, adjustment.Lines, theLines, adjustment.IsNew);

            // Lines that lack an item or a location are left out, and each group sums UnitCount
            // per item and location pair; lines of +2 and -7 for item 4 at location 1 give Count
            // -5.
            var groupedLines = theLines
                .Where(l => l.ItemId.HasValue && l.LocationId.HasValue)
                .GroupBy(line => new { line.ItemId, line.LocationId },
                    (newKey, lines) => new
                    {
                        Key = newKey,
                        Count = lines.Sum(l => l.UnitCount)
                    });

            var itemCodes = new List<IInventoryValidationResult>();
            
            // More than one location selects the MultipleLocations variants of the error codes.
            bool existMultipleLocations = locationRepository.ItemCount(session) > 1;
            int checkedItemId = 0;
            bool isInventoriedItem = false;

            bool hasError = false;
            foreach (var item in groupedLines)
            {
                int locationId;

                // The inventoried lookup is cached and repeated only when this group's item
                // differs from the previous group's. Groups come in order of first appearance, so
                // an item whose lines are interleaved with another item's is looked up again.
                if (item.Key.ItemId.Value != checkedItemId)
                {
                    checkedItemId = item.Key.ItemId.Value;  //Do only if the item Id has changed
                    isInventoriedItem = itemRepository.IsItemExistIsInventoriedItem(session, checkedItemId);
                }
                if (isInventoriedItem)
                {
                    locationId = item.Key.LocationId.Value;

                    // Once any location of an item is flagged, that item's remaining locations are
                    // not checked, so each item appears at most once in itemCodes.
                    if (!itemCodes.Any(l => l.ItemId == checkedItemId))
                    {
                        var qty = inventoryPoolRepository.GetQuantityOnHandByItemAndLocation(session, item.Key.ItemId.Value, item.Key.LocationId.Value);

                        var currentQty = qty + (double)item.Count;

                        // Fails only if the result is negative and lower than current stock, which
                        // means the adjustment reduces it. Stock 2 with Count -5 gives -3 and
                        // fails, while stock -3 with Count +1 gives -2 and passes because it moves
                        // toward zero.
                        if ((currentQty < 0) && (currentQty < qty))
                        {
                            // The Reverse variants are chosen when the event carries an inventory
                            // reversal event id.
                            args.Result.Code = existMultipleLocations ?
                                (!((IBaseInventoryBasedEvent)adjustment).InventoryReversalBusinessEventId.HasValue ? ValidationCodes.ErrorInventoryAdjustmentEventQuantityOnHandNegativeInventoryMultipleLocations : ValidationCodes.ErrorInventoryAdjustmentEventQuantityOnHandNegativeInventoryMultipleLocationsReverse) :
                                (!((IBaseInventoryBasedEvent)adjustment).InventoryReversalBusinessEventId.HasValue ? ValidationCodes.ErrorInventoryAdjustmentEventQuantityOnHandNegativeInventorySingleLocation : ValidationCodes.ErrorInventoryAdjustmentEventQuantityOnHandNegativeInventorySingleLocationReverse);
                            // Points the result at the first line for this item and location;
                            // since the negated stored lines come first in theLines, this can be
                            // one of those.
                            args.Result.BusinessObject = theLines.First(x => x.ItemId == checkedItemId && x.LocationId == locationId);
                            args.Result.PropertyName = args.Rule.PropertyName;
                            args.Result.Severity = Severity.Error;

                            IInventoryValidationResult itemData = new InventoryValidationResult
                            {
                                ItemId = item.Key.ItemId.Value,
                                LocationId = item.Key.LocationId.Value
                            };

                            itemCodes.Add(itemData);

                            hasError = true;
                        }
                    }
                }
            }

            if (hasError)
            {
                // All flagged item and location pairs travel as one parameter, the list itself.
                args.Result.Parameters = new object[] { itemCodes };
            }

            return !hasError;
        }

        #endregion

        /// <summary>
        /// Runs only when negative inventory is disallowed, and fails on the first item and
        /// location whose quantity on hand plus the net Count falls below zero, giving the item
        /// number as the parameter.
        /// </summary>
        public static bool ValidateUnitCount(object businessObject, BusinessRuleArgs args)
        {
            // if we allow negative inventory then we don't validate this rule.
            if (args.Context.Preferences.AllowNegativeInventory)
                return true;

            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var session = (IUnitOfWork)args.DataSession;
            var adjustment = (IInventoryAdjustmentEvent)businessObject;

            var itemRepository = (IItemRepository)companyFile.RepositoryFactory.GetRepository<ISAPIItem>();
            var inventoryPoolRepository = (IInventoryPoolRepository)companyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>();
            var locationRepository = (ILocationRepository)companyFile.RepositoryFactory.GetRepository<ISAPILocation>();

            IList<IInventoryAdjustmentEventLine> theLines = new List<IInventoryAdjustmentEventLine>();
            GetInventoryLines(companyFile, session, adjustment.Id, adjustment.Lines, theLines, adjustment.IsNew);

            var groupedLines = theLines
                .Where(l => l.ItemId.HasValue && l.LocationId.HasValue)
                .GroupBy(line => new { line.ItemId, line.LocationId },
                    (newKey, lines) => new
                    {
                        Key = newKey,
                        Count = lines.Sum(l => l.UnitCount)
                    });

            bool existMultipleLocations = locationRepository.ItemCount(session) > 1;
            int checkedItemId = 0;
            bool isInventoriedItem = false;
            foreach (var invItem in groupedLines)
            {
                if (invItem.Key.ItemId.Value != checkedItemId)
                {
                    checkedItemId = invItem.Key.ItemId.Value;  //Do only if the item Id has changed
                    isInventoriedItem = itemRepository.IsItemExistIsInventoriedItem(session, checkedItemId);
                }
                if (isInventoriedItem)
                {
                    var qty = inventoryPoolRepository.GetQuantityOnHandByItemAndLocation(session, invItem.Key.ItemId.Value, invItem.Key.LocationId.Value);

                    // The double quantity on hand is turned into a decimal and rounded to six
                    // places before the count is added, so floating noise does not trip the check;
                    // stock 2.0000000000001 with Count -2 gives exactly 0 and passes.
                    decimal currentQty = decimal.Round(new decimal(qty), 6) + invItem.Count;

                    if (currentQty < 0.0m) // Quantity is less than 0
                    {
                        args.Result.Code = existMultipleLocations ?
                            (!((IBaseInventoryBasedEvent)adjustment).InventoryReversalBusinessEventId.HasValue ? ValidationCodes.ErrorInventoryAdjustmentEventQuantityOnHandNegativeMultipleLocations : ValidationCodes.ErrorInventoryAdjustmentEventQuantityOnHandNegativeMultipleLocationsReverse) :
                            (!((IBaseInventoryBasedEvent)adjustment).InventoryReversalBusinessEventId.HasValue ? ValidationCodes.ErrorInventoryAdjustmentEventQuantityOnHandNegativeSingleLocation : ValidationCodes.ErrorInventoryAdjustmentEventQuantityOnHandNegativeSingleLocationReverse);
                        args.Result.BusinessObject = theLines.First(x => x.ItemId == invItem.Key.ItemId.Value && x.LocationId == invItem.Key.LocationId.Value);
                        args.Result.PropertyName = args.Rule.PropertyName;
                        args.Result.Parameters = new object[] { itemRepository.GetItemNumberByItemId(session, invItem.Key.ItemId.Value) };
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Fills theLines with lines whose summed UnitCount is the event's net effect on stock. For
        /// a saved event, each stored inventory transaction becomes a new line with its quantity
        /// negated, which cancels what the save already applied, and then the event's current lines
        /// are appended. A saved line of 5 units now edited to 3 yields -5 and +3, net -2 against
        /// stock that already holds the 5. A new event only gets its own lines.
        /// </summary>
        public static void GetInventoryLines(ISAPICompanyFile companyFile, IUnitOfWork uow, int businessEventId, IEnumerable<IInventoryAdjustmentEventLine> transactionLine, IList<IInventoryAdjustmentEventLine> theLines, bool isNew)
        {
            if (isNew == false)
            {

                var inventoryPoolRepository = (IInventoryPoolRepository)companyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>();
                var inventoryTransactionRepository = (IInventoryTransactionRepository)companyFile.RepositoryFactory.GetRepository<ISAPIInventoryTransaction>();
                var inventoryAdjustmentEventRepository = (IInventoryAdjustmentEventRepository)companyFile.RepositoryFactory.GetRepository<ISAPIInventoryAdjustmentEvent>();

                var transactions = inventoryTransactionRepository.GetTransactionsByEventId(uow, businessEventId).OrderBy(l => l.ItemId);
                // Maps each inventory pool Id to its LocationId. ToDictionary throws if one pool
                // Id comes with two LocationIds, and the lookup below throws if a transaction's
                // pool is absent.
                var inventoryPoolLocationId = inventoryPoolRepository.GetInventoryPoolsByInventoryTransactionBusinessEventId(uow, businessEventId).ToList()
                    .GroupBy(x => new { x.Id, x.LocationId }).ToDictionary(k => k.Key.Id, v => v.Key.LocationId);

                foreach (IInventoryTransaction transaction in transactions)
                {
                    IInventoryAdjustmentEventLine invLine = inventoryAdjustmentEventRepository.GetNewLine();
                    invLine.ItemId = transaction.ItemId;
                    // Negated so that the stored movement is reversed in the sums.
                    invLine.UnitCount = (decimal)transaction.Quantity * -1;
                    invLine.UnitAmount = transaction.UnitAmount;
                    // Rounded to two places. A zero-quantity transaction is a value-only movement,
                    // so its total is the negated UnitAmount: quantity 0 with UnitAmount 50 gives
                    // -50, while quantity 2 at 10.5 gives UnitCount -2 and total -21.00.
                    invLine.TotalAmount = Math.Round(invLine.UnitCount == 0 ? -invLine.UnitAmount : invLine.UnitCount * invLine.UnitAmount, 2);
                    invLine.LocationId = inventoryPoolLocationId[transaction.InventoryPoolId];
                    theLines.Add(invLine);
                }
            }
            // The current lines go after the reconstructed ones, keeping their own order.
            transactionLine.ToList().ForEach(theLines.Add);
        }

        /// <summary>
        /// Checks, per item across all locations, that quantity on hand and stock value stay
        /// consistent after the adjustment. It returns false with a code on the first item that
        /// breaks a rule. The negative-inventory preference decides which sign rules apply, and in
        /// both modes quantity ending at zero with value not at zero fails.
        /// </summary>
        public static bool ValidateCurrentValue(object businessObject, BusinessRuleArgs args)
        {
            bool allowNegativeInventory = args.Context.Preferences.AllowNegativeInventory;

            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var session = (IUnitOfWork)args.DataSession;
            var adjustment = (IInventoryAdjustmentEvent)businessObject;

            var inventoryTransactionRepository = (IInventoryTransactionRepository)companyFile.RepositoryFactory.GetRepository<ISAPIInventoryTransaction>();

            var itemRepository = (IItemRepository)companyFile.RepositoryFactory.GetRepository<ISAPIItem>();
            var inventoryPoolRepository = (IInventoryPoolRepository)companyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>();

            IList<IInventoryAdjustmentEventLine> theLines = new List<IInventoryAdjustmentEventLine>();
            GetInventoryLines(companyFile, session, adjustment.Id, adjustment.Lines, theLines, adjustment.IsNew);

            // Grouped by item only, summing both UnitCount and Amount, because value is compared
            // with the whole item's stock rather than with one location.
            var groupedLines = theLines
                .Where(l => l.ItemId.HasValue)
                .GroupBy(
                    line => line.ItemId,
                    (newKey, lines) => new
                    {
                        Key = newKey,
                        Count = lines.Sum(l => l.UnitCount),
                        Amount = lines.Sum(l => l.Amount.Value)
                    });

            // loop through the grouped invLines pulling out entire item using it's item ID
            // query and check against the entire invLines
            foreach (var item in groupedLines)
            {
                // if this is an inventory item pull out the transaction and lines for it
                if (itemRepository.IsItemExistIsInventoriedItem(session, item.Key.Value))
                {
                    double qty = inventoryPoolRepository.GetQuantityOnHandByItem(session, item.Key.Value);
                    decimal currentValue = inventoryPoolRepository.GetCurrentValueByItemId(session, item.Key.Value);

                    if (!adjustment.IsNew)
                    {
                        IEnumerable<IInventoryTransaction> transactions = inventoryTransactionRepository.GetTransactionsByEventId(session, (adjustment as IEntity).Id).Where(l => l.ItemId == item.Key.Value && l.Quantity == 0);
                        decimal currentTransactionValue = transactions.Sum(l => l.UnitAmount);

                        // Zero-quantity transactions of the saved event are value-only, and their
                        // UnitAmount is taken off the current value; a value of 500 with a stored
                        // value-only transaction of 40 gives 460.
                        currentValue += currentTransactionValue * -1; // Initial value of any inventory lines
                    }

                    // determine if quantity or value are less than 0.
                    double currentQty = qty + (double)item.Count;
                    decimal currentCost = currentValue + item.Amount;

                    // Set before the checks, so a failure on this item reports its first line and
                    // its item number.
                    args.Result.BusinessObject = theLines.First(x => x.ItemId == item.Key.Value);
                    args.Result.Parameters = new object[] { itemRepository.GetItemNumberByItemId(session, item.Key.Value) };

                    if (allowNegativeInventory)
                    {
                        // With negative inventory allowed, quantity and cost must not have
                        // opposite signs: quantity -2 with cost 30 fails, and so does quantity 3
                        // with cost -10.
                        if (currentQty < 0 && currentCost > 0)
                        {
                            args.Result.Code = ValidationCodes.ErrorInventoryAdjustmentEventNegativeInventoryCostPositive;
                            return false;
                        }
                        if (currentQty > 0 && currentCost < 0)
                        {
                            args.Result.Code = ValidationCodes.ErrorInventoryAdjustmentEventPositiveInventoryCostNegative;
                            return false;
                        }

                    }
                    else
                    {
                        // Here only a negative cost on a non-negative quantity fails, because a
                        // negative quantity is handled by ValidateUnitCount.
                        if (currentQty >= 0 && currentCost < 0)
                        {
                            args.Result.Code = ValidationCodes.ErrorInventoryAdjustmentEventQuantityOnHandNegative;
                            return false;
                        }
                    }

                    // determine if quantity equals 0 and value does not.
                    if (currentQty == 0 && currentCost != 0)
                    {
                        args.Result.Code = ValidationCodes.ErrorInventoryAdjustmentEventQuantityOnHandZeroCurrentCostNotZero;
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
