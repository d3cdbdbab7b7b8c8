/*
 * Checks build-item events and their lines against inventory rules before they are saved or
 * reversed. GetInventoryLines builds the full set of quantity changes: stored transactions of an
 * existing event are added back with their sign flipped, then the lines being posted are appended.
 * The unit-count rules group that set by item and location and add each group's sum to the
 * quantity on hand. The value rule groups it by item alone and checks that the resulting quantity
 * and value agree in sign. The 13th-period and balance rules look only at the event object itself.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities.Reflection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    #region BuildItemEventValidation

    /// <summary>
    /// Each rule takes the business object and the rule args, and returns false after it has set
    /// args.Result, or true if the rule passes.
    /// </summary>
    public static class InventoryBuildItemEventValidation
    {
        #region LineValidation

        /// <summary>
        /// This rule does the same negative-stock check as ValidateUnitCount, but only while
        /// negative inventory is allowed, and it reports a failure as a warning with no line
        /// attached.
        /// </summary>
        public static bool ValidateUnitCountForNegativeInventory(object businessObject, BusinessRuleArgs args)
        {
            if (!args.Context.Preferences.AllowNegativeInventory)
                return true;

            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var uow = (IUnitOfWork)args.DataSession;
            var iBuildItemEvent = (IBuildItemEvent)businessObject;

            var repositoryItem = (IItemRepository)companyFile.RepositoryFactory.GetRepository<ISAPIItem>();
            var invRepository = (IInventoryPoolRepository)companyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>();
            var iLocationRepository = (ILocationRepository)companyFile.RepositoryFactory.GetRepository<ISAPILocation>();

            IList<IBuildItemEventLine> allLines = new List<IBuildItemEventLine>();
            // For an existing event this also reverses the already-posted quantities, so the check
            // measures the net change against stock that already includes them.
            GetInventoryLines(companyFile, uow, iBuildItemEvent.Id, iBuildItemEvent.Lines, allLines, iBuildItemEvent.IsNew, args.Context);

            // Lines with no item or no location are dropped; the rest are summed per item and
            // location pair, so two lines taking 2 and 3 of item 7 at location 1 become a single
            // group with Count -5.
            var dictionaryOfItem = allLines
                .Where(l => l.ItemId != null && l.LocationId != null)
                .GroupBy(
                    line => new { line.ItemId, LocationId = line.LocationId },
                    line => line.UnitCount,
                    (newKey, lines) => new { Key = newKey, Count = lines.Sum() });

            // With more than one location, a message variant that names the location is chosen.
            var hasMultiLocation = iLocationRepository.ItemCount(uow) > 1;

            var isInventoryReversal = ((IBaseInventoryBasedEvent)iBuildItemEvent).InventoryReversalBusinessEventId.HasValue;

            // intcount remembers the last item looked up; because the groups are ordered by item,
            // several locations of one item reuse one inventoried lookup.
            int intcount = 0;
            var valresult = false;
            // Check Is negative inventory?
            foreach (var lineGroup in dictionaryOfItem.OrderBy(l => l.Key.ItemId))
            {
                if (lineGroup.Key.ItemId.Value != intcount)
                {
                    intcount = lineGroup.Key.ItemId.Value;
                    valresult = repositoryItem.IsItemExistIsInventoriedItem(uow, intcount);
                }
                if (valresult)
                {
                    // Non-inventoried items are skipped, and stock is read per location, matching
                    // the group key.
                    var countOnHand = invRepository.GetQuantityOnHandByItemAndLocation(uow, intcount, lineGroup.Key.LocationId.Value);

                    double countOnLine = Convert.ToDouble(lineGroup.Count);

                    // Example: 3 on hand and a group count of -5 gives -2, which fails; a count of
                    // -3 gives exactly 0, which passes.
                    if (countOnHand + countOnLine < 0)
                    {
                        if (isInventoryReversal)
                            args.Result.Code = hasMultiLocation ? ValidationCodes.ReverseGivingToCreateBuildItemEventMultilocationCannotBecomeNegative : ValidationCodes.ReverseGivingToCreateBuildItemEventCannotBecomeNegative;
                        else
                            args.Result.Code = hasMultiLocation ? ValidationCodes.TakingToCreateBuildItemEventMultilocationCannotBecomeNegative : ValidationCodes.TakingToCreateBuildItemEventCannotBecomeNegative;

                        // The first negative group ends the loop, so only one code is reported.
                        args.Result.Severity = Severity.Warning;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Blocking counterpart of the rule above, applied only when negative inventory is not
        /// allowed.
        /// </summary>
        public static bool ValidateUnitCount(object businessObject, BusinessRuleArgs args)
        {
            if (args.Context.Preferences.AllowNegativeInventory)
                return true;

            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var uow = (IUnitOfWork)args.DataSession;
            var iBuildItemEvent = (IBuildItemEvent)businessObject;

            var repositoryItem = (IItemRepository)companyFile.RepositoryFactory.GetRepository<ISAPIItem>();
            var invRepository = (IInventoryPoolRepository)companyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>();
            var iLocationRepository = (ILocationRepository)companyFile.RepositoryFactory.GetRepository<ISAPILocation>();

            IList<IBuildItemEventLine> allLines = new List<IBuildItemEventLine>();
            GetInventoryLines(companyFile, uow, iBuildItemEvent.Id, iBuildItemEvent.Lines, allLines, iBuildItemEvent.IsNew, args.Context);

            var dictionaryOfItem = allLines
                .Where(l => l.ItemId != null && l.LocationId != null)
                .GroupBy(
                    line => new { line.ItemId, LocationId = line.LocationId },
                    line => line.UnitCount,
                    (newKey, lines) => new { Key = newKey, Count = lines.Sum() });

            var isInventoryReversal = ((IBaseInventoryBasedEvent)iBuildItemEvent).InventoryReversalBusinessEventId.HasValue;
            var hasMultiLocation = iLocationRepository.ItemCount(uow) > 1;

            int intcount = 0;
            var valresult = false;
            // Check Is negative inventory?
            foreach (var lineGroup in dictionaryOfItem.OrderBy(l => l.Key.ItemId))
            {
                if (lineGroup.Key.ItemId.Value != intcount)
                {
                    intcount = lineGroup.Key.ItemId.Value;
                    valresult = repositoryItem.IsItemExistIsInventoriedItem(uow, intcount);
                }
                if (valresult)
                {
                    var countOnHand = invRepository.GetQuantityOnHandByItemAndLocation(uow, intcount, lineGroup.Key.LocationId.Value);

                    double countOnLine = Convert.ToDouble(lineGroup.Count);

                    if (countOnHand + countOnLine < 0)
                    {
                        if (isInventoryReversal)
                            args.Result.Code = hasMultiLocation ? ValidationCodes.CannotReverseBecauseItWouldBecomeNegativeMultiLocation : ValidationCodes.CannotReverseBecauseItWouldBecomeNegative;
                        else
                            args.Result.Code = hasMultiLocation ? ValidationCodes.CannotSaveBecauseItWouldBecomeNegativeMultiLocation : ValidationCodes.CannotSaveBecauseItWouldBecomeNegative;

                        // Points the result at the first line of the failing item and location
                        // pair so the error can be shown on that line; First cannot come up empty
                        // here, since the group was built from allLines.
                        args.Result.BusinessObject = allLines.First(bdt => bdt.ItemId == lineGroup.Key.ItemId && bdt.LocationId == lineGroup.Key.LocationId);
                        args.Result.PropertyName = args.Rule.PropertyName;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Unlike the unit-count rules, this rule always runs and groups by item across all
        /// locations, summing both units and amounts, and then checks that quantity and value on
        /// hand would still agree in sign.
        /// </summary>
        public static bool ValidateCurrentValue(object businessObject, BusinessRuleArgs args)
        {
            var isNegativeInventory = args.Context.Preferences.AllowNegativeInventory;
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var uow = (IUnitOfWork)args.DataSession;
            var iBuildItemEvent = (IBuildItemEvent)businessObject;

            var repositoryItem = (IItemRepository)companyFile.RepositoryFactory.GetRepository<ISAPIItem>();
            var invRepository = (IInventoryPoolRepository)companyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>();

            IList<IBuildItemEventLine> newLines = new List<IBuildItemEventLine>();
            // The item and location filter applies only to the incoming lines; reversed stored
            // lines always get a location from GetInventoryLines.
            GetInventoryLines(companyFile, uow, iBuildItemEvent.Id, iBuildItemEvent.Lines.Where(l => l.ItemId != null && l.LocationId != null), newLines, iBuildItemEvent.IsNew, args.Context);

            var dictionaryOfItem = newLines
                .GroupBy(
                    g => g.ItemId,
                    (newKey, lines) => new
                    {
                        Key = newKey,
                        Count = lines.Sum(l => l.UnitCount),
                        Amount = lines.Sum(l => l.Amount.Value)
                    });

            foreach (var item in dictionaryOfItem)
            {
                // Quantity and value here are item-wide totals, not per location.
                if (repositoryItem.IsItemExistIsInventoriedItem(uow, item.Key.Value))
                {
                    double invqty = invRepository.GetQuantityOnHandByItem(uow, item.Key.Value) + Convert.ToDouble(item.Count);
                    decimal invvalue = invRepository.GetCurrentValueByItemId(uow, item.Key.Value) + item.Amount;

                    // The result is pointed at the item's first line before the checks run, so a
                    // failure below carries it; a pass clears it again at the end.
                    args.Result.BusinessObject = newLines.FirstOrDefault(x => x.ItemId == item.Key.Value);
                    args.Result.PropertyName = args.Rule.PropertyName;
                    // When negative stock is allowed, the quantity and value must not have
                    // opposite signs, for example -2 units worth 10 or 2 units worth -10. When it
                    // is not allowed, only a negative value with zero or more units fails.
                    if (isNegativeInventory)
                    {
                        if (invqty < 0 && invvalue > 0m)
                        {
                            args.Result.Code = ValidationCodes.CannotSaveBecauseItWouldMakeItemInventoryValueNegative;
                            return false;
                        }
                        else if (invqty > 0 && invvalue < 0m)
                        {
                            args.Result.Code = ValidationCodes.CannotSaveBecauseItWouldMakeItemInventoryValuePositive;
                            return false;
                        }
                    }
                    else if (invqty >= 0 && invvalue < 0m)
                    {
                        args.Result.Code = ValidationCodes.CannotSaveBecauseItWouldMakeItemInventoryValueNegativeAndNegativeInventoryDisallowed;
                        return false;
                    }

                    // When the unit count for this Item ID is zero, its value must be zero too
                    if (invqty == 0 && invvalue != 0m)
                    {
                        // Example: 4 units worth 40 with lines of -4 units and -30 amount leaves 0
                        // units worth 10, which fails here.
                        args.Result.Code = ValidationCodes.CannotSaveBecauseItWouldMakeItemUnitCountNegative;
                        return false;
                    }
                }
            }

            // Clears the line set by the last inventoried item, so a passing result points at no
            // object.
            args.Result.BusinessObject = null;
            return true;
        }

        /// <summary>
        /// Appends to theLines, which the caller owns; for a new event only transactionLine is
        /// copied in.
        /// </summary>
        public static void GetInventoryLines(ISAPICompanyFile companyFile, IUnitOfWork uow, int businessEventId, IEnumerable<IBuildItemEventLine> transactionLine, IList<IBuildItemEventLine> theLines, bool isNew, IValidationContext context)
        {
            // Stored transactions are read only for an existing event, because a new one has
            // nothing posted yet.
            if (!isNew)
            {
                var repoInventoryTransaction = (IInventoryTransactionRepository)companyFile.RepositoryFactory.GetRepository<ISAPIInventoryTransaction>();
                var repoBuildEvent = (IBuildItemEventRepository)companyFile.RepositoryFactory.GetRepository<ISAPIBuildItemEvent>();
                var repoInventoryPool = (IInventoryPoolRepository)companyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>();

                var existingLines = repoInventoryTransaction.GetTransactionsByEventId(uow, businessEventId).OrderBy(l => l.ItemId);
                var existingBillOfMaterialLines = repoInventoryPool.GetInventoryPoolsByInventoryTransactionBusinessEventId(uow, businessEventId);
                // Maps each inventory pool Id to its location, so every stored transaction can be
                // placed through its InventoryPoolId.
                var locationIdForTransactionId = existingBillOfMaterialLines.ToList().GroupBy(x => new
                {
                    Id = x.Id,
                    LocationId = x.LocationId
                }).ToDictionary(k => k.Key.Id, v => v.Key.LocationId);

                foreach (var line in existingLines)
                {
                    var lineItem = repoBuildEvent.GetNewLine();
                    lineItem.ItemId = line.ItemId;
                    // Flipping the sign undoes the posted effect: with 3 on hand after a posted
                    // -2, the reversed +2 plus a new -4 gives 3 + 2 - 4 = 1.
                    lineItem.UnitCount = (decimal)line.Quantity * -1;
                    lineItem.UnitAmount = line.UnitAmount;
                    lineItem.TotalAmount = -line.TotalAmount;
                    lineItem.LocationId = locationIdForTransactionId[line.InventoryPoolId];

                    theLines.Add(lineItem);
                }
            }

            // Include new lines being posted/unposted
            transactionLine.ToList().ForEach(theLines.Add);
        }

        /// <summary>
        /// Fails whenever the event's DateOccurredIs13Period property has been changed on this
        /// object.
        /// </summary>
        public static bool ValidationDateOccurredIs13PeriodChanged(object businessObject, BusinessRuleArgs args)
        {
            // Reads the property name from the lambda rather than from a literal, so the dirty
            // check follows a rename of the property.
            var name = ObjectDescriber.GetName<IBuildItemEvent, bool>(b => b.DateOccurredIs13Period);
            var iBuildItemEvent = (ISAPIBuildItemEvent)businessObject;

            if (iBuildItemEvent.IsPropertyDirty(name))
            {
                args.Result.Code = ValidationCodes.CannotChange13thPeriodDateAfterEventHasBeenPosted;
                return false;
            }

            return true;
        }

        /// <summary>
        /// A build consumes components and produces an item, so the line totals must cancel
        /// exactly; components of -50 and a built item of +50 pass.
        /// </summary>
        public static bool ValidateLinesBalance(object businessObject, BusinessRuleArgs args)
        {
            var iBuildItemEvent = (IBuildItemEvent)businessObject;
            var lineAmountTotal = iBuildItemEvent.Lines.Sum(a => a.TotalAmount);

            if (lineAmountTotal != 0)
            {
                args.Result.Code = ValidationCodes.LineAmountsForBuildItemEventDoNotSumToZero;
                return false;
            }

            return true;
        }
        #endregion
    }

    #endregion
}
