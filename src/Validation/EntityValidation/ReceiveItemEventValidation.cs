/*
 * Runs business-rule checks on receive-item events. Each public check takes the event as an
 * untyped business object plus rule args, gets repositories from the company file and the unit of
 * work from the data session, and on failure writes a validation code into args.Result (sometimes
 * with the offending line, property name and message parameters) and returns false. The two
 * inventory checks run under opposite settings of the AllowNegativeInventory preference. Both use
 * GetInventoryLines, which merges negated copies of a saved event's posted quantities with its
 * current lines, so grouping by item and location yields the net change. The other checks compare
 * lines with purchase-order quantities or test one default account setting.
 */
namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    using System.Collections.Generic;
    using System.Linq;
    using VALNEVIK.Huxley.Services.API.Core;
    using VALNEVIK.Huxley.Services.API.Entities;
    using Huxley.API.Core;
    using Huxley.API.Entities;
    using Huxley.API.Entities.Lines;
    using Huxley.API;
    using BusinessLayer.API;
    using BusinessLayer.Core;
    using BusinessLayer.Entities;
    using ValidationFramework;
    using BusinessLayer.API.Repositories;
    using VALNEVIK.Huxley.Services.API.OrderQuotes;
    using Core;

    /// <summary>
    /// ReceiveItemEvent entity validation.
    /// </summary>
    public static class ReceiveItemEventValidation
    {
        /// <summary>
        /// Validates the ordered against received quantity.
        /// </summary>
        /// <param name="businessObject">The business object.</param>
        /// <param name="args">The arguments.</param>
        /// <returns>
        ///   <c>true</c> if the validation passes, otherwise <c>false</c>.
        /// </returns>
        public static bool ValidateOrderedAgainstReceivedQuantity(object businessObject, BusinessRuleArgs args)
        {
            // The direct casts throw InvalidCastException if the object is not a receive-item
            // event or the data session is not a unit of work, while the company file uses "as"
            // and is null if it is the wrong type.
            var target = (IReceiveItemEvent)businessObject;
            var companyFile = args.CompanyFile as ISAPICompanyFile;
            var uow = (IUnitOfWork)args.DataSession;
            var repository = (IPurchaseOrderRepository)companyFile.RepositoryFactory.GetRepository<ISAPIPurchaseOrder>();
            var receiveItemRepository = (IReceiveItemEventRepository)companyFile.RepositoryFactory.GetRepository<ISAPIReceiveItemEvent>();

            // An event that reverses an earlier receive-item event skips both rules and passes.
            if (!target.ReversedReceiveItemEventId.HasValue)
            {
                // Validate each line after any other possible change.
                for (int i = 0; i < target.Lines.Count; i++)
                {
                    // Each line is cast to the concrete ReceiveItemEventLine, so a line of another
                    // IReceiveItemEventLine implementation throws here.
                    var receiveItemEventLine = (ReceiveItemEventLine)target.Lines[i];
                    var purchaseOrderItemLineId = receiveItemEventLine.PurchaseOrderItemLineId;

                    // We ignore if the receive item is a FromPurchaseOrder = false operation.
                    if (purchaseOrderItemLineId.HasValue)
                    {
                        // Ordered units of the linked purchase-order line, compared below with
                        // this line's own unit count.
                        var unitCount = repository.GetPurchaseOrderItemLineUnitCount(uow, purchaseOrderItemLineId.Value);
                        
                        decimal change = target.Lines[i].UnitCount;
                        
                        // Rule 1: Don't allow to receive more units than ordered. Check if it has unit count and it is greater than the original.
                        if (change > unitCount)
                        {
                            args.Result.Code = ValidationCodes.FromPurchaseOrderUnitCountExceeded;
                            args.Result.BusinessObject = target.Lines[i];
                            args.Result.PropertyName = "UnitCount";
                            return false;
                        }

                        // Rule 2: Don't allow to go negative to save calculus in the code.
                        var unitCountReceived = receiveItemRepository.GetReceiveItemEventLineUnitCount(uow, purchaseOrderItemLineId.Value) ?? 0;

                        // Units already received on the order line count as 0 when the repository
                        // returns null. Example: 5 received and a line of -7 gives -2, which
                        // fails; unlike rule 1, only the code is set.
                        if ((unitCountReceived + change) < 0)
                        {
                            args.Result.Code = ValidationCodes.FromPurchaseOrderUnitCountUnderflow;
                            return false;
                        }
                    }
                }
            }

            // Reached for reversing events, for events with no lines, and when every linked line
            // meets both rules.
            return true;
        }

        /// <summary>
        /// Validates the unit count for negative inventory, when is positive.
        /// </summary>
        /// <param name="businessObject">The business object.</param>
        /// <param name="args">The arguments.</param>
        /// <returns>
        ///   <c>true</c> if the validation passes, otherwise <c>false</c>.
        /// </returns>
        public static bool ValidateUnitCountForNegativeInventory(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = args.CompanyFile as ISAPICompanyFile;
            var uow = (IUnitOfWork)args.DataSession;

            // All the work here happens only when negative inventory is allowed; otherwise the
            // check passes at once.
            if (args.Context.Preferences.AllowNegativeInventory)
            {
                var target = (IReceiveItemEvent)businessObject;
                var repository = (IInventoryPoolRepository)companyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>();
                var locationRepository = (ILocationRepository)companyFile.RepositoryFactory.GetRepository<ISAPILocation>();
                var itemRepository = (IItemRepository)companyFile.RepositoryFactory.GetRepository<ISAPIItem>();
                IList<IReceiveItemEventLine> inventoryLines = new List<IReceiveItemEventLine>();

                // A new event contributes only its current lines; a saved one also contributes the
                // negated lines rebuilt from its posted transactions.
                GetInventoryLines(companyFile, uow, target.Id, target.Lines, inventoryLines, target.IsNew);

                // Lines missing an item or a location are dropped, and unit counts are summed per
                // item-and-location pair. Example: lines of 4 and -6 for the same pair give a net
                // count of -2.
                foreach (var line in inventoryLines.Where(l => l.ItemId.HasValue && l.LocationId.HasValue)
                    .GroupBy(line => new { line.ItemId, line.LocationId }, line => line.UnitCount, (newKey, lines) => new { Key = newKey, Count = lines.Sum() }))
                {
                    // Quantity on hand is in single items while the grouped count is in buying
                    // units, so the count is scaled by itemNo. itemNo falls back to 1 when the
                    // item, its purchased part or its per-unit number is missing.
                    double qoh = repository.GetQuantityOnHandByItemAndLocation(uow, line.Key.ItemId.Value, line.Key.LocationId.Value);
                    var item = itemRepository.GetItemById(uow, line.Key.ItemId.Value);
                    double itemNo = item?.PurchasedItem != null ? item.PurchasedItem.NumberItemsPerBuyingUnit ?? 1 : 1;

                    // Example: on hand 5, net count -2 and itemNo 4 give 5 - 8 = -3, which fails.
                    if ((qoh + (double)line.Count * itemNo) < 0)
                    {
                        // The code depends on whether the event is an inventory reversal and on
                        // whether more than one location exists, giving four possible codes.
                        if (!((IBaseInventoryBasedEvent)target).InventoryReversalBusinessEventId.HasValue)
                        {
                            if (locationRepository.ItemCount(uow) > 1)
                            {
                                args.Result.Code = ValidationCodes.FormReceiveItemsCantLoseNegativeInvLocated;
                            }
                            else
                            {
                                args.Result.Code = ValidationCodes.FormReceiveItemsCantLoseNegativeInv;
                            }
                        }
                        else
                        {
                            if (locationRepository.ItemCount(uow) > 1)
                            {
                                args.Result.Code = ValidationCodes.CantLoseNegativeInvReverseLocated;
                            }
                            else
                            {
                                args.Result.Code = ValidationCodes.CantLoseNegativeInvReverse;
                            }
                        }

                        // The first failing group ends the check; unlike ValidateUnitCount, no
                        // line or property is attached to the result.
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// This method validates that the unit count is maximum the count afterwards.
        /// .
        /// </summary>
        /// <param name="businessObject">The business object.</param>
        /// <param name="args">The arguments.</param>
        /// <returns>
        ///   <c>true</c> if the validation passes, otherwise <c>false</c>.
        /// </returns>
        public static bool ValidateUnitCount(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = args.CompanyFile as ISAPICompanyFile;
            var uow = (IUnitOfWork)args.DataSession;

            // If it is negative we don't need to check.
            if (!args.Context.Preferences.AllowNegativeInventory)
            {
                // This work runs only when negative inventory is not allowed, the opposite of
                // ValidateUnitCountForNegativeInventory, so for any one setting only one of the
                // two looks at the lines.
                var target = (IReceiveItemEvent)businessObject;
                var itemRepository = (IItemRepository)companyFile.RepositoryFactory.GetRepository<ISAPIItem>();
                var repository = (IInventoryPoolRepository)companyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>();
                var locationRepository = (ILocationRepository)companyFile.RepositoryFactory.GetRepository<ISAPILocation>();
                var purchaseOrderRepository = (IPurchaseOrderRepository)companyFile.RepositoryFactory.GetRepository<ISAPIPurchaseOrder>();
                var receiveItemRepository = (IReceiveItemEventRepository)companyFile.RepositoryFactory.GetRepository<ISAPIReceiveItemEvent>();
                IList<IReceiveItemEventLine> inventoryLines = new List<IReceiveItemEventLine>();

                GetInventoryLines(companyFile, uow, target.Id, target.Lines, inventoryLines, target.IsNew);

                foreach (var line in inventoryLines.Where(l => l.ItemId.HasValue && l.LocationId.HasValue)
                    .GroupBy(line => new { line.ItemId, line.LocationId }, line => line.UnitCount, (newKey, lines) => new { Key = newKey, Count = lines.Sum() }))
                {
                    double qoh = repository.GetQuantityOnHandByItemAndLocation(uow, line.Key.ItemId.Value, line.Key.LocationId.Value);
                    var item = itemRepository.GetItemById(uow, line.Key.ItemId.Value);
                    double itemNo = item?.PurchasedItem != null ? item.PurchasedItem.NumberItemsPerBuyingUnit ?? 1 : 1;
                    // The allowance is reset for every group and stays 0 unless the status branch
                    // below sets it.
                    double items = 0;

                    // With no source purchase order, the status is taken as 0, so no allowance is
                    // computed.
                    if ((target.SourcePurchaseOrderId.HasValue ? purchaseOrderRepository.GetPurchaseStatus(uow, target.SourcePurchaseOrderId.Value) : 0) == 2)
                    {
                        // A matching reversed event whose own order status is not 2 has its units
                        // added back as an allowance. Only its lines for the current group's item
                        // are summed.
                        var previousReceiveItemEvent = target.ReversedReceiveItemEventId.HasValue
                            ? receiveItemRepository.GetItemById(uow, target.ReversedReceiveItemEventId.Value)
                            : null;

                        if (previousReceiveItemEvent != null && previousReceiveItemEvent.Lines.Count > 0)
                        {
                            if (previousReceiveItemEvent.SourcePurchaseOrderId.HasValue)
                            {
                                if (purchaseOrderRepository.GetPurchaseStatus(uow, previousReceiveItemEvent.SourcePurchaseOrderId.Value) != 2)
                                {
                                    // Only lines of the current group's item count, so its itemNo fits each.
                                    items = previousReceiveItemEvent.Lines.Where(l => l.ItemId == line.Key.ItemId).Sum(l => (double)l.UnitCount) * itemNo;
                                }
                            }
                        }
                    }

                    // Example: on hand 2, net count -5, itemNo 1 and an allowance of 4 give 1,
                    // which passes; without the allowance it would be -3 and fail.
                    if ((qoh + (double)line.Count * itemNo) + items < 0)
                    {
                        // Chosen the same way as in ValidateUnitCountForNegativeInventory, but
                        // from the item-specific codes, whose message takes the item number set
                        // below.
                        args.Result.Code = !((IBaseInventoryBasedEvent)target).InventoryReversalBusinessEventId.HasValue
                            ? (locationRepository.ItemCount(uow) > 1 ? ValidationCodes.FormReceiveItemsCantLoseNegativeInvLocatedItem : ValidationCodes.FormReceiveItemsCantLoseNegativeInvItem)
                            : (locationRepository.ItemCount(uow) > 1 ? ValidationCodes.CantLoseNegativeInvReverseLocatedItem : ValidationCodes.CantLoseNegativeInvReverseItem);

                        // The first line of the merged list is attached, whichever group failed.
                        // For a saved event that is a rebuilt reversal line, not one of the
                        // current lines.
                        args.Result.BusinessObject =
                            inventoryLines.Count > 0 ? inventoryLines.FirstOrDefault() : null;

                        args.Result.PropertyName = "UnitCount";
                        // The failing group's item number becomes the message parameter.
                        args.Result.Parameters = new object[] { itemRepository.GetItemNumberByItemId(uow, line.Key.ItemId.Value) };
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the inventory lines.
        /// </summary>
        /// <param name="companyFile">The company file.</param>
        /// <param name="uow">The uow.</param>
        /// <param name="businessEventId">The business event identifier to get the inventory lines.</param>
        /// <param name="transactionLine">The transaction line after the new operation.</param>
        /// <param name="theLines">The list of lines.</param>
        /// <param name="isNew">if set to <c>true</c> [is new].</param>
        public static void GetInventoryLines(
            ISAPICompanyFile companyFile, IUnitOfWork uow, int businessEventId, IEnumerable<IReceiveItemEventLine> transactionLine, IList<IReceiveItemEventLine> theLines, bool isNew)
        {
            // For a saved event, the inventory transactions it already posted are read back so
            // that its earlier effect can be cancelled against the new lines.
            if (!isNew)
            {
                var itemRepository = (IItemRepository)companyFile.RepositoryFactory.GetRepository<ISAPIItem>();
                var repository = (IInventoryPoolRepository)companyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>();
                var inventoryRepository = (IInventoryTransactionRepository)companyFile.RepositoryFactory.GetRepository<ISAPIInventoryTransaction>();
                var receiveItemEventRepository = (IReceiveItemEventRepository)companyFile.RepositoryFactory.GetRepository<ISAPIReceiveItemEvent>();

                // Sorting by item only fixes the order of the rebuilt lines; the callers' grouped
                // sums do not depend on it.
                foreach (var theLine in inventoryRepository.GetTransactionsByEventId(uow, businessEventId).OrderBy(l => l.ItemId))
                {
                    var item = itemRepository.GetItemById(uow, theLine.ItemId);
                    double itemNo = item?.PurchasedItem != null ? item.PurchasedItem.NumberItemsPerBuyingUnit ?? 1 : 1;
                    var lineTwo = receiveItemEventRepository.GetNewLine();
                    lineTwo.ItemId = theLine.ItemId;
                    // The posted quantity in items is negated and converted back to buying units.
                    // Example: 12 items with 4 per unit gives -3. A per-unit count of 0 makes the
                    // division infinite, and the decimal conversion then throws OverflowException.
                    lineTwo.UnitCount = (decimal)(theLine.Quantity * -1 / itemNo);
                    // The transaction records an inventory pool, so its location is looked up from
                    // that pool to match the grouping key.
                    lineTwo.LocationId = repository.GetLocationIdByInventoryPoolId(uow, theLine.InventoryPoolId);
                    theLines.Add(lineTwo);
                }
            }

            // The current lines are appended after any rebuilt ones. theLines belongs to the
            // caller and is only appended to, never cleared.
            transactionLine.ToList().ForEach(theLines.Add);
        }

        /// <summary>
        /// Validations the liability account warning.
        /// </summary>
        /// <param name="businessObject">The business object.</param>
        /// <param name="args">The arguments.</param>
        /// <returns><c>true</c> if the accruals switch account is set, otherwise <c>false</c>.</returns>
        public static bool ValidationLiabilityAccountWarning(object businessObject, BusinessRuleArgs args)
        {
            var source = args.CompanyFile as ISAPICompanyFile;
            // The result of GetDefaultAccount is used directly, and a missing AccountId on the
            // accruals switch account yields the incomplete-settings warning code.
            if (!source.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.AccrualsSwitchAccount).AccountId.HasValue)
            {
                args.Result.Code = ValidationCodes.EventWarningIncompleteAccountSettings;
                return false;
            }

            return true;
        }
    }
}
