/*
 * Business-rule checks for purchase events. Each public method takes the event as an object plus
 * BusinessRuleArgs, and it either returns true or sets args.Result (always Code, and sometimes
 * Parameters, Severity or BusinessObject) and returns false. Rules read switches from
 * args.Context.Preferences, load cards, accounts and tax codes through args.Context.GetObjectById,
 * and get repositories from the company file's RepositoryFactory with args.DataSession cast to
 * IUnitOfWork. The two unit-count rules share GetInventoryLines: for an event that is already
 * saved, it adds negated copies of the event's recorded inventory transactions ahead of its
 * current item lines, so grouped sums give the net movement. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Core.General;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Utilities.General;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIKHuxleyBE = VALNEVIK.Huxley.BusinessLayer.Entities;


namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	/// <summary>
	/// Every method is static and stateless, so rules can run in any order; each one writes only to
	/// the args.Result of the call it was given.
	/// </summary>
	public static class PurchaseEventValidation
	{
        #region Validation Trade Creditor Account

        /// <summary>
        /// This method validates for Trade Creditor Account default value validation
		/// </summary>
        public static bool ValidationTradeCreditorAccount(Object businessObject, VALNEVIK.Huxley.ValidationFramework.BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var purchaseEvent = (IPurchaseEvent)businessObject;

            // SingleOrDefault throws InvalidOperationException if more than one default account
            // has the AccountsPayable setting type.
            var defTradeCreditorAccount = args.Context.DefaultAccounts.Where(a => a.SettingType == DefaultAccountSettingType.AccountsPayable).SingleOrDefault();

            // The rule passes only when the event is posted to exactly the configured trade
            // creditor account; any other account gets the ValidationTradeCreditorAccount code.
            if (purchaseEvent.AccountId == defTradeCreditorAccount.AccountId)
            {
                return true;
            }

            args.Result.Code = ValidationCodes.ValidationTradeCreditorAccount;
            return false;
        }

        #endregion

        #region Validation Account Warning

        /// <summary>
        /// This method validates account given is a liability account
        /// </summary>
        public static bool ValidationLiabilityAccountWarning(Object businessObject, VALNEVIK.Huxley.ValidationFramework.BusinessRuleArgs args)
        {
            // The object is cast to IBaseTransferEvent rather than IPurchaseEvent, so this rule
            // can be attached to any event type that implements that interface.
            var voucher = (IBaseTransferEvent)businessObject;

            // A missing AccountId, an id that loads no account, and an account of any type other
            // than Liability all fall through to the same failure code.
            if (voucher.AccountId.HasValue)
            {
                var account = args.Context.GetObjectById<ISAPIAccountService, IAccount>(args.DataSession, voucher.AccountId.Value);
                if (account != null && account.AccountType == AccountType.Liability)
                {
                    return true;
                }
            }

            args.Result.Code = ValidationCodes.ValidationAccountShouldBeLiability;
            return false;
        }

        #endregion

		#region Validation of Card type

        public static bool ValidationPurchaseIsAppliedToCardVendorType(Object businessObject, VALNEVIK.Huxley.ValidationFramework.BusinessRuleArgs args)
		{

			// The card is optional here: an event with no CardId passes, while a card that cannot
			// be loaded or is not a Vendor card fails.
			var purchase = (IPurchaseEvent)businessObject;

			if (purchase.CardId == null)
			{
				return true;
			}

            var card = args.Context.GetObjectById<ISAPICardService, ICard>(args.DataSession, purchase.CardId.Value);

            if (card != null && card.Type == CardType.Vendor)
            {
                return true;
            }

            args.Result.Code = ValidationCodes.ValidationIsNotVendorCard;

            return false;
		}

        #endregion

		#region Validation of duplicate purchase event Id.

        public static bool ValidationDuplicatePurchaseEventId(Object businessObject, VALNEVIK.Huxley.ValidationFramework.BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var purchase = (IPurchaseEvent)businessObject;

            var uow = (IUnitOfWork)args.DataSession;
            var preferences = args.Context.Preferences;
            // The rule does work only when duplicate warnings are on and the warning type is All
            // or Invoices; otherwise it returns true without touching any repository.
            bool warnOn = preferences.WarnDuplicatePO;
            PreferencesWarnForDuplicateOnPurchasesAction action = preferences.DuplicatePurchaseWarningType;
            var actionIsValid = (action == PreferencesWarnForDuplicateOnPurchasesAction.All || action == PreferencesWarnForDuplicateOnPurchasesAction.Invoices);

            if (warnOn && actionIsValid)
            {
				var eventRepo = (IPurchaseEventRepository)companyFile.RepositoryFactory.GetRepository<ISAPIPurchaseEvent>();
                // Quote and order ids are passed to the duplicate check only when LinkQuoteToPO is
                // set; otherwise both are null and the check sees only the event's own ids.
                var quoteId = preferences.LinkQuoteToPO ? purchase.SourcePurchaseQuoteId : null;
                var poId = preferences.LinkQuoteToPO ? purchase.SourcePurchaseOrderId : null;
                // When the event came from an order but carries no quote id, the quote that the
                // order originated from is looked up, so the duplicate check receives both ids.
                if (poId.HasValue && !quoteId.HasValue)
                {
					var poRepo = (IPurchaseOrderRepository)companyFile.RepositoryFactory.GetRepository<ISAPIPurchaseOrder>();
					quoteId = poRepo.GetOriginatingQuoteId(uow, poId.Value);
                }

                // Both the event's EventId and its Id are passed to the repository, together with
                // the linked order and quote ids; a match sets the duplicate code.
                if (eventRepo.IsDuplicatePurchaseEvent(uow, purchase.EventId, purchase.Id, poId, quoteId))
                {
                    args.Result.Code = ValidationCodes.ValidationDuplicatePurchaseEventId;
                    return false;
                }
            }

            return true;
        }

        public static bool ValidationDuplicateSupplierInvoiceIdentifier(Object businessObject, VALNEVIK.Huxley.ValidationFramework.BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var purchase = (IPurchaseEvent)businessObject;
            var preferences = args.Context.Preferences;

            var uow = (IUnitOfWork)args.DataSession;
            
            bool warnOn = preferences.WarnDuplicatePO;
            PreferencesWarnForDuplicateOnPurchasesAction action = preferences.DuplicatePurchaseWarningType;
            // Uses the same preference gate as the invoice check, but this rule runs only for the
            // All or Supplier warning types.
            var actionIsValid = (action == PreferencesWarnForDuplicateOnPurchasesAction.All || action == PreferencesWarnForDuplicateOnPurchasesAction.Supplier);

            if (warnOn && actionIsValid)
            {
                // Without a card, or with a null or empty ReferenceForCard, there is nothing to
                // compare, so the rule passes.
                if (purchase.CardId != null && !string.IsNullOrEmpty(purchase.ReferenceForCard))
                {
                    var eventRepo = (IPurchaseEventRepository)companyFile.RepositoryFactory.GetRepository<ISAPIPurchaseEvent>();
                    var dupSupplierInvoiceId = eventRepo.GetDuplicateSupplierInvoiceId(uow, purchase.CardId.Value, purchase.ReferenceForCard, purchase.Id);
                    // The repository returns the identifier of a conflicting event, excluding this
                    // event's Id; a non-empty result fails the rule.
                    if (dupSupplierInvoiceId.IsNotEmpty())
                    {
                        args.Result.Code = ValidationCodes.ValidationDuplicateSupplierInvoiceId;
                        // The message parameters are, in order, the reference the user typed and
                        // the identifier of the event that already uses it.
                        args.Result.Parameters = new Object[]{ purchase.ReferenceForCard, dupSupplierInvoiceId };
                        return false;
                    }
                }
            }

            return true;
        }
		#endregion

        #region ABN Validation

        /// <summary>
        /// Validates either the supplier has an ABN or not if they do not have an ABN and the amount is over the configured minimum amount then the tax code must be GST
        /// </summary>
        public static bool ValidationSupplierHasABNNumber(Object businessObject, VALNEVIK.Huxley.ValidationFramework.BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;

            // The preference gate is checked first, so the region check below only throws when ABN
            // warnings are switched on.
            if (!args.Context.Preferences.WarnVendorHasNoABN)
            {
                return true;
            }

            // Running this rule outside the AU compliance region is treated as a setup error and
            // throws, rather than passing or failing.
            if (args.CompanyFile.ProductProfile.ComplianceRegion != ComplianceRegion.AU)
            {
                throw new InvalidOperationException("Checking ABN, but not in compliance region AU: region is: " + Enum.GetName(typeof(ComplianceRegion), args.CompanyFile.ProductProfile.ComplianceRegion));
            }

            // The rule needs two parameters: index 0 is the minimum amount and index 1 is the tax
            // rate that counts as acceptable.
            if (args.Rule.Parameters.Count() < 2)
            {
                throw new InvalidOperationException("Trying to run ValidationSupplierHasABNNumber. Need two parameters, but only: " + args.Rule.Parameters.Count() + " supplied. rule Name:" + args.Rule.Name);
            }

            double incTaxGstRate;
            // The TryParse results are ignored, so a value that cannot be parsed leaves 0. For
            // example, a minimum of 0 makes any positive amount trigger the line checks.
            Double.TryParse(args.Rule.Parameters.ElementAt(1).Value, out incTaxGstRate);

            decimal gstMinAmount;
            Decimal.TryParse(args.Rule.Parameters.ElementAt(0).Value, out gstMinAmount);

            var purchase = (ISAPIPurchaseEvent)businessObject;
            if (purchase.CardId != null)
            {
                var purchaseAmount = purchase.Amount;
                // The `as` cast gives null for a card that is not an ISupplier, and in that case
                // the rule passes.
                var supplier = args.Context.GetObjectById<ISAPICardService, ICard>(args.DataSession, purchase.CardId.Value) as ISupplier;
                if (supplier != null && supplier.Type.Equals(CardType.Vendor))
                {
                    bool abnCheck = false;
                    if (supplier.BuyingDetails != null)
                    {
                        // A supplier counts as having an ABN only when BuyingDetails exists and
                        // ABN.Number is non-empty; missing BuyingDetails means no ABN.
                        abnCheck = !string.IsNullOrEmpty(supplier.BuyingDetails.ABN.Number);
                    }

                    // The comparison is strictly greater. With a minimum of 75, an amount of
                    // exactly 75 passes and an amount of 75.01 with no ABN goes on to check the
                    // tax codes.
                    if (!abnCheck && purchaseAmount.Value > gstMinAmount)
                    {
                        foreach (var fLine in purchase.Lines.OfType<IPurchaseEventFinancialLine>())
                        {
							// Validation for non null tax transaction
							// The Services batch purchases returns as purhcases and doesn't have a tax transaction so this validation fails
							// so added a null check for these cases
							if (fLine.TaxTransaction != null)
							{
								var taxCode = args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(args.DataSession, fLine.TaxTransaction.TaxCodeId);
								// Fails on the first financial line whose tax code requires a tax
								// authority identifier and whose rate differs from the configured
								// rate. The rate comparison is an exact double equality.
								if (taxCode != null && taxCode.IsTaxAuthorityIdentifierRequired && taxCode.Rate != incTaxGstRate)
								{
									args.Result.Code = ValidationCodes.ValidationTaxAuthorityIdentifierIsRequired;
									return false;
								}
							}
                        }
                    }
                }
            }
            return true;
        }

        #endregion

        #region Inventory Validations

        /// <summary>
		/// When negative inventory is allowed, this Validation method warns if the item lines would leave an inventory pool
		/// with a negative quantity on hand.
		/// </summary>
		public static bool ValidateUnitCountForNegativeInventory(Object businessObject, VALNEVIK.Huxley.ValidationFramework.BusinessRuleArgs args)
		{
            // This warning runs only when negative inventory is allowed; ValidateUnitCount handles
            // the opposite setting, so for any given preference only one of the two does any work.
            if (!args.Context.Preferences.AllowNegativeInventory)
            {
                return true;
            }

            var purchase = (IPurchaseEvent)businessObject;
            bool result = true;
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var uow = (IUnitOfWork)args.DataSession;
            var invPoolRepo = (IInventoryPoolRepository)companyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>();
            var itemRepo = (IItemRepository)companyFile.RepositoryFactory.GetRepository<ISAPIItem>();
            var locRepo = (ILocationRepository)companyFile.RepositoryFactory.GetRepository<ISAPILocation>();
            var theLines = new List<IPurchaseEventItemLine>();
            // theLines receives the reversal lines of a saved event (if any) followed by the
            // current item lines, so the sums below give the net change per pool.
            GetInventoryLines(companyFile, uow, purchase.Id, purchase.Lines.OfType<IPurchaseEventItemLine>(), theLines, purchase.IsNew);
            
            // Sum of the UnitCount by ItemID and Location
            var groupedLines = from l in theLines where l.ItemId != null && l.LocationId != null 
                               group l by new { l.ItemId, l.LocationId } into eachGroup
                               select new
                               {
                                   // Lines with no item or no location are dropped. The sum is in
                                   // buying units. For example, a saved line of 5 reversed as -5
                                   // plus a new line of 3 gives a group total of -2.
                                   eachGroup.Key,
                                   UnitCount = eachGroup.Sum(l => l.UnitCount)
                               };

            // Collects one result per item that goes negative; the whole list becomes the single
            // message parameter.
            var ivrs = new List<IInventoryValidationResult>();
            locRepo.ItemCount(uow);
            // The reversal id decides which of the two warning codes is used below.
            bool isReversingEvent = ((IBaseInventoryBasedEvent) purchase).InventoryReversalBusinessEventId != null;

            bool isOrWillBeQtyTracked = true;
            int previousItemId = 0;
            bool isItemInBalanceTracking = false;
            double buyingQuantity = 1;
            foreach (var group in groupedLines.OrderBy(g => g.Key.ItemId))
            {
                // Once an item is in the result list, its other locations are skipped, so each
                // item is reported at most once even if several of its locations go negative.
                if (isOrWillBeQtyTracked && ivrs.Any(l => l.ItemId == group.Key.ItemId.Value))
                {
                    // Prevent returning the same item multiple times
                    continue;
                }
                
                // Groups are ordered by ItemId, so the tracking flag and the buying quantity are
                // looked up once for each run of the same item, not once for each location.
                if (group.Key.ItemId.Value != previousItemId)
                {
                    previousItemId = group.Key.ItemId.Value;
                    isItemInBalanceTracking = itemRepo.IsItemExistIsInventoriedItem(uow, previousItemId);
                    if (isItemInBalanceTracking)
                    {
                        // buyingQuantity keeps the previous item's value when the current item is
                        // not tracked, but it is only read for tracked items.
                        buyingQuantity = itemRepo.GetNumberItemsPerBuyingUnit(uow, previousItemId);
                    }
                }

                if (isItemInBalanceTracking)
                {
                    double poolTotal = invPoolRepo.GetQuantityOnHandByItemAndLocation(uow, previousItemId,
                                                                                      group.Key.LocationId.Value);
                    // The group's buying units are converted to items. For example, with 12 items
                    // per buying unit, on-hand 10 and a group total of -2, the new total is 10 -
                    // 24 = -14.
                    double newPoolTotal = (poolTotal + (double) group.UnitCount*buyingQuantity);

                    // The second condition reports a pool only when this event lowers it. A pool
                    // already at -20 that moves to -14 is not warned about.
                    if (newPoolTotal < 0 && newPoolTotal < poolTotal) //Must use balance tracking and negative inventory
                    {
                        result = false;
                        args.Result.Severity = Severity.Warning;
                        // The flagged object is the first line of the combined list, which for a
                        // saved event is a reversal line rather than one of the event's own lines.
                        args.Result.BusinessObject = theLines[0];
                        args.Result.Code = isReversingEvent ? ValidationCodes.ValidationInventoryMovementForReversingEventStillNegative : ValidationCodes.ValidationInventoryMovementStillNegative;

                        var ivr = new VALNEVIKHuxleyBE.InventoryValidationResult();
                        ivr.ItemId = group.Key.ItemId.Value;
                        ivr.LocationId = group.Key.LocationId.Value;
                        ivrs.Add(ivr);
                    }
                }
            }

            if (!result)
            {
                // Parameters are set only on failure; on success args.Result is left as it was.
                args.Result.Parameters = new Object[] { ivrs };
            }
            return result;
        }

        public static bool ValidateUnitCount(Object businessObject, VALNEVIK.Huxley.ValidationFramework.BusinessRuleArgs args)
        {
            // This check blocks saving only when negative inventory is not allowed; the warning
            // version above covers the allowed case.
            if (args.Context.Preferences.AllowNegativeInventory)
            {
                return true;
            }

            var purchase = (IPurchaseEvent)businessObject;
			var companyFile = (ISAPICompanyFile)args.CompanyFile;
			var uow = (IUnitOfWork)args.DataSession;
            var invPoolRepo = (IInventoryPoolRepository)companyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>();
            var itemRepo = (IItemRepository)companyFile.RepositoryFactory.GetRepository<ISAPIItem>();
            var locRepo = (ILocationRepository)companyFile.RepositoryFactory.GetRepository<ISAPILocation>();

            var theLines = new List<IPurchaseEventItemLine>();
            GetInventoryLines(companyFile, uow, purchase.Id, purchase.Lines.OfType<IPurchaseEventItemLine>(), theLines, purchase.IsNew);

            // Sum of the UnitCount for each ItemID and Location
            var groupedLines = from l in theLines where l.ItemId != null && l.LocationId != null
							   group l by new { l.ItemId, l.LocationId } into eachGroup
							   select new
							   {
								   eachGroup.Key,
								   UnitCount = eachGroup.Sum(l => l.UnitCount)
							   };

            int previousItemId = 0;
            bool isItemInBalanceTracking = false;
            double buyingQuantity = 1;
            string itemNumber = string.Empty;
            foreach (var group in groupedLines.OrderBy(g => g.Key.ItemId))
            {
               // The same per-item caching as the warning rule applies, but here the item number
               // is also fetched for the error message.
               if (group.Key.ItemId.Value != previousItemId)
                {
                    previousItemId = group.Key.ItemId.Value;
                    isItemInBalanceTracking = itemRepo.IsItemExistIsInventoriedItem(uow, previousItemId);
                    if (isItemInBalanceTracking)
                    {
                        buyingQuantity = itemRepo.GetNumberItemsPerBuyingUnit(uow, previousItemId);
                        itemNumber = itemRepo.GetItemNumberByItemId(uow, previousItemId);
                    }
                }

                if (isItemInBalanceTracking)
                {
                    double poolTotal = invPoolRepo.GetQuantityOnHandByItemAndLocation(uow, previousItemId,
                                                                 group.Key.LocationId.Value);
                    double newPoolTotal = (poolTotal + (double)group.UnitCount * buyingQuantity);

                    // Unlike the warning rule, any negative result fails, even for a pool that was
                    // already negative, and the first such pool stops the check.
                    if (newPoolTotal < 0)
                    {
                        // The code differs only by whether the company has more than one location,
                        // so that the message can mention the location.
                        args.Result.Code = locRepo.ItemCount(uow) > 1 ? ValidationCodes.ValidationInventoryMovementTotalQuantityIsLessThanZeroInventoriedLocation : ValidationCodes.ValidationInventoryMovementTotalQuantityIsLessThanZero;
                        // The flagged line is the event's own first line for the item.
                        // FirstOrDefault gives null if the item appears only in reversal lines,
                        // for example after its line was removed.
                        args.Result.BusinessObject = purchase.Lines.OfType<IPurchaseEventItemLine>().FirstOrDefault(l => l.ItemId == group.Key.ItemId);
                        args.Result.Parameters = new Object[] { itemNumber };
                        return false;
                    }
                }
            }

            return true;
		}

        /// <summary>
        /// Returns a list of InventoryLines by making the calls to the Respository Layer from the Services Layer.
        /// </summary>
        public static void GetInventoryLines(ISAPICompanyFile companyFile, IUnitOfWork uow, int businessEventId, IEnumerable<IPurchaseEventItemLine> transactionLine, IList<IPurchaseEventItemLine> theLines, bool isNew)
        {
            // Only a saved event has inventory transactions to reverse; for a new event, only the
            // current lines are copied.
            if (!isNew) //Purchase
            {
				var invPoolRepo = (IInventoryPoolRepository)companyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>();
				var invTransRepo = (IInventoryTransactionRepository)companyFile.RepositoryFactory.GetRepository<ISAPIInventoryTransaction>();
				var eventRepo = (IPurchaseEventRepository)companyFile.RepositoryFactory.GetRepository<ISAPIPurchaseEvent>();

                // These are the event's recorded inventory transactions, whose quantities are in
                // items rather than buying units.
                var itemTransactions = from l in invTransRepo.GetTransactionsByEventId(uow, businessEventId) orderby l.ItemId select l;
                var itemRepo = (IItemRepository)companyFile.RepositoryFactory.GetRepository<ISAPIItem>();

                // Maps each inventory pool id to its location. Grouping by id and location removes
                // repeated pools, but ToDictionary still throws if one pool id appears with two
                // locations.
                var inventoryPoolIdToLocationIdLookup = (from x in invPoolRepo.GetInventoryPoolsByInventoryTransactionBusinessEventId(uow, businessEventId).ToList()
                                                         group x by new { Id = x.Id, LocationId = x.LocationId } into k
                                                         select k
                                                        ).ToDictionary(k => k.Key.Id, v => v.Key.LocationId);

                int previousItemId = 0;
                double buyingQuantity = 1;
                // The ordering by item lets the buying quantity be fetched once for each run of
                // the same item.
                foreach (var transaction in itemTransactions.OrderBy(t => t.ItemId))
                {
                    if (transaction.ItemId != previousItemId)
                    {
                        previousItemId = transaction.ItemId;
                        buyingQuantity = itemRepo.GetNumberItemsPerBuyingUnit(uow, previousItemId);
                    }

                    // Each transaction becomes a new line object from the repository; these lines
                    // exist only in the output list.
                    IPurchaseEventItemLine line = eventRepo.GetNewItemLine();          
                    line.ItemId = transaction.ItemId;
                    // The quantity is negated and turned back into buying units. For example, a
                    // recorded 24 items with 12 items per unit gives a UnitCount of -2.
                    line.UnitCount = (decimal)(-transaction.Quantity / buyingQuantity);
                    // The indexer throws KeyNotFoundException if a transaction's pool was not
                    // returned by the pool query.
                    line.LocationId = inventoryPoolIdToLocationIdLookup[transaction.InventoryPoolId];
                    line.Amount.Value = -transaction.TotalAmount;
                    theLines.Add(line);                    
                }
            }

            // The current lines are appended after any reversal lines. theLines is owned by the
            // caller and is added to, never cleared.
            transactionLine.ToList().ForEach(theLines.Add);
        }

		/// <summary>
		/// Validates that the user will not end up with a mismatch between item quantity and total amount or a
		/// 0 item quantity with not 0 amount.
		/// </summary>
		public static bool ValidateCurrentValue(Object businessObject, VALNEVIK.Huxley.ValidationFramework.BusinessRuleArgs args)
		{
			var purchase = (IPurchaseEvent)businessObject;
			var companyFile = (ISAPICompanyFile)args.CompanyFile;
			var uow = (IUnitOfWork)args.DataSession;
            var itemRepo = (IItemRepository)companyFile.RepositoryFactory.GetRepository<ISAPIItem>();
            var invTransRepo = (IInventoryTransactionRepository)companyFile.RepositoryFactory.GetRepository<ISAPIInventoryTransaction>();
            var invPoolRepo = (IInventoryPoolRepository)companyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>();

			// Buying-unit sizes are fetched in one call for the distinct item ids on the event;
			// lines without an item are ignored.
			var itemIds = purchase.Lines.OfType<IPurchaseEventItemLine>().Where(l => l.ItemId != null).Select(l => l.ItemId.Value).Distinct().ToArray();
            IDictionary<int, double> buyingQuantityLookup = itemRepo.GetNumberItemsPerBuyingUnit(uow, itemIds);

            // Lines being added in the event
            var addedMovementsGrouped = from itemGroup in purchase.Lines.OfType<IPurchaseEventItemLine>().Where(line => line.ItemId != null)
                                group itemGroup by itemGroup.ItemId.Value
                                into itemGroup
                                select new
                                {
                                    // Counts are converted to items using the lookup. For example,
                                    // lines of 1 and 2 units at 12 items per unit give 36. The
                                    // indexer throws if the lookup lacks the item.
                                    ItemId = itemGroup.Key,
                                    ItemCount = itemGroup.Sum(l => l.UnitCount) * (decimal)buyingQuantityLookup[itemGroup.Key],
                                    Amount = itemGroup.Sum(l => l.TotalAmount.Value)
                                };


			// Get lines from the original event
            IDictionary<int, CountAndValue> currentValues;
            IDictionary<int, bool> negativePoolExists;

			// For a saved event, the recorded transactions are subtracted so that only the change
			// made by this edit is checked.
			if (!purchase.IsNew)
			{  
                var originalLines = from itemGroup in
                                        (from invTrans in invTransRepo.GetTransactionsByEventId(uow, purchase.Id)
                                        where invTrans.IsSystemCostOfGoodsSoldAdjustment == false // Leave otherwise the COGS becomes 0.00
                                        select invTrans)
                                        group itemGroup by itemGroup.ItemId
                                    into itemGroup
                                        select new
                                        {
                                            // Original quantities are already in items and are
                                            // negated along with their amounts, so they cancel the
                                            // same movement when it is re-added.
                                            ItemId = itemGroup.Key,
                                            ItemCount = itemGroup.Sum(i => (decimal)i.Quantity) * -1,
                                            Amount = itemGroup.Sum(i => i.TotalAmount) * -1
                                        };

                // the lines for added and removed, grouped by itemId
                var groupedMovements = from item in addedMovementsGrouped.Concat(originalLines)
                                       group item by item.ItemId
                                           into itemGroup
                                       select new
                                       {
                                           // Adding new and negated original rows per item gives
                                           // the net change. For example, original 24 items worth
                                           // 120, now 36 worth 180, gives +12 items and +60.
                                           ItemId = itemGroup.Key,
                                           ItemCount = itemGroup.Sum(i => i.ItemCount),
                                           Amount = itemGroup.Sum(i => i.Amount)
                                       };

                // The query is deferred until this point; it is materialised next so that the
                // repository calls and the loop enumerate it once.
                addedMovementsGrouped = groupedMovements;
            }

            // Convert to List to reuse the result multiple times, then build a lookup
            addedMovementsGrouped = addedMovementsGrouped.ToList();
            // Holds the current on-hand count and value for each item; items the repository does
            // not return are skipped in the loop.
            currentValues = invPoolRepo.GetCurrentCountAndValueByItemIds(uow, addedMovementsGrouped.Select(i => i.ItemId));

            // Marks items that have a negative pool which incoming stock could offset.
            negativePoolExists = invPoolRepo.CheckIsAnyNegPoolToOffset(uow, addedMovementsGrouped.Select(i => i.ItemId));

			//Check each item
			foreach (var dirtyItem in addedMovementsGrouped)
			{
				// An item with no current count and value record is not checked at all.
				if (currentValues.ContainsKey(dirtyItem.ItemId))
				{
					// An increase in stock for an item with a negative pool is skipped, since the
					// existing comment says the new stock relieves that pool.
					if(dirtyItem.ItemCount > 0 && negativePoolExists.ContainsKey(dirtyItem.ItemId))
					{
						//No need to do the check with this event if new stock was added and there is a negative pool, 
                        //which the new stock will relieve
						continue;
					}

                    // The current count is converted to decimal so that it can be added to the
                    // event's item count.
                    var currentValue = currentValues[dirtyItem.ItemId];

                    // These are the projected on-hand count and value after the event. For
                    // example, 10 items worth 50 plus -10 items worth -40 gives 0 items worth 10.
                    var newMovementQty = (decimal) currentValue.Count + dirtyItem.ItemCount;
					var newMovementAmount = currentValue.Value + dirtyItem.Amount;

					//special rule for item with negative inventory
					//qty on hand is < 0 and value is greater than 0
                    if (currentValue.Count < 0 && newMovementQty <= 0 && newMovementAmount > 0)
					{
						// With negative stock that stays at or below zero, a leftover positive
						// value is zeroed so that it does not raise a value-without-items error.
						newMovementAmount = 0;
					}
					
					//special rule for item with zero inventory
					//qty on hand in that record is 0 and value is not 0
                    if (currentValue.Count == 0 && newMovementQty == 0 && newMovementAmount != 0)
					{
						// An item that starts and ends at zero quantity has its leftover value
						// ignored the same way.
						newMovementAmount = 0;
					}

                    // The three failing cases are zero items with value, items with negative
                    // value, and negative items with positive value. In the example above, 0 items
                    // worth 10 gives the HasValueNoItems code.
                    ValidationCodes? movementCode = null;
                    if (newMovementQty == 0 && newMovementAmount != 0)
					{
                        movementCode = ValidationCodes.ValidationTransactionEventCannotProduceInventoryMovementHasValueNoItems;
					}
                    else if (newMovementQty > 0 && newMovementAmount < 0)
					{
                        movementCode = ValidationCodes.ValidationTransactionEventCannotProduceInventoryMovementItemsNoValue;
					}
                    else if (newMovementQty < 0 && newMovementAmount > 0)
					{
                        movementCode = ValidationCodes.ValidationTransactionEventCannotProduceInventoryMovementValueNoItems;
					}

                    if (movementCode != null)
                    {
	                    args.Result.Code = movementCode.Value;
                        // Only the first failing item is reported, by its item number, and the
                        // method returns straight away.
                        var itemNumber = itemRepo.GetItemNumberByItemId(uow, dirtyItem.ItemId);
                        args.Result.Parameters = new Object[] { itemNumber };
	                    return false;
                    }
					
				}
			}

    		return true;
        }
        #endregion

        # region Validation Consolidated Purchase Line

        public static bool ValidationSingleFreightLine(Object businessObject, VALNEVIK.Huxley.ValidationFramework.BusinessRuleArgs args)
        {
            // OfType never returns null, so only the count matters: two or more freight lines
            // fail.
            var lines = ((IPurchaseEvent)businessObject).Lines.OfType<IPurchaseEventFreightLine>();
            if (lines != null && lines.Count() > 1)
            {
                args.Result.Code = ValidationCodes.ValidationMoreThanOneFreightLine;
                return false;
            }
            return true;
        }
        #endregion
        
        #region Validation for Credit Limit

        /// <summary>
        /// Validates credit limit for the supplier.
        /// </summary>
        /// <param name="businessObject">The Invoice object</param>
        /// <param name="args">Contains objects needed for the validation checks</param>
        /// <returns>False if supplier's credit limit is set and the amount owing exceeds that limit; True otherwise</returns>
        /// <remarks>
        /// The check only runs when the purchase has a card and the supplier's credit limit is greater than 0.
        /// </remarks>
        public static bool ValidationCreditLimit(Object businessObject, VALNEVIK.Huxley.ValidationFramework.BusinessRuleArgs args)
        {
            // Unlike the other rules, this one throws ArgumentNullException for null inputs
            // instead of returning a failure code.
            if (args == null)
            {
                const string message = "Error in ValidationCreditLimit(): args cannot be null";
                throw new ArgumentNullException(nameof(args), message);
            }

            if (businessObject == null)
            {
                const string message = "Error in ValidationCreditLimit(): businessObject cannot be null";
                throw new ArgumentNullException(nameof(businessObject), message);
            }

            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var purchase = (IPurchaseEvent)businessObject;

            // only run the check if the supplied CardId has a value, to fix the ArgumentKeyNotFoundException
            if (purchase.CardId.HasValue)
            {
                // The company file, Application and Context are checked only when a card is
                // present, so an event without a card passes even if these are null.
                if (companyFile == null)
                {
                    const string message = "Error in ValidationCreditLimit(): companyFile cannot be null";
                    throw new ArgumentNullException(nameof(companyFile), message);
                }

                if (companyFile.Application == null)
                {
                    const string message = "Error in ValidationCreditLimit(): Application cannot be null";
                    throw new ArgumentNullException(nameof(companyFile.Application), message);
                }

                // The balance service is created from the company file's Application for each
                // call.
                var cardBalanceAndHistoryService = companyFile.Application.CreateService<ISAPICardBalanceAndHistoryService>(companyFile);

                if (args.Context == null)
                {
                    const string message = "Error in ValidationCreditLimit(): Context cannot be null";
                    throw new ArgumentNullException(nameof(args.Context), message);
                }

                // Get the supplier
                var supplier = (ISupplier)args.Context.GetObjectById<ISAPICardService, ICard>(
                    args.DataSession, purchase.CardId.Value);


                // A card with no balance record is treated as owing 0.
                var cardBalance = (ISAPICardBalanceAndHistory)cardBalanceAndHistoryService.GetItemByCardId(purchase.CardId.Value);

                decimal balenceOwingAmount = default(decimal);
                if (cardBalance != null)
                {
                    balenceOwingAmount = cardBalance.CurrentBalance;
                }

                if (purchase.Amount == null)
                {
                    const string message = "Error in ValidationCreditLimit(): Amount cannot be null";
                    throw new ArgumentNullException(nameof(purchase.Amount), message);
                }

                if (purchase.EffectiveTaxAmount == null)
                {
                    const string message = "Error in ValidationCreditLimit(): EffectiveTaxAmount cannot be null";
                    throw new ArgumentNullException(nameof(purchase.EffectiveTaxAmount), message);
                }

                // The new amount owing is the current balance plus the event amount plus its
                // effective tax. For example, 800 + 150 + 15 = 965.
                var newBalenceOwingAmount = balenceOwingAmount + (purchase.Amount.Value + purchase.EffectiveTaxAmount.Value);


                // Fails only when a positive limit is set and is below the new amount owing. A
                // limit of 900 fails at 965; a limit equal to 965, or a limit of 0, passes.
                if (supplier?.BuyingDetails != null && supplier.BuyingDetails.CreditLimit?.Value > 0 && supplier.BuyingDetails.CreditLimit?.Value < newBalenceOwingAmount)
                {
                    args.Result.Code = ValidationCodes.ProcessCreditLimitCheck;
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region Validation For Layout

        /// <summary>
        /// This method ensures that only one type of line exists on a transaction unless lines are Item and Financial lines. 
        /// Item and Unit can be mixed on a Transaction.
        /// </summary>
        public static bool ValidationLayoutTypes(Object businessObject, VALNEVIK.Huxley.ValidationFramework.BusinessRuleArgs args)
        {
            var purchase = (IPurchaseEvent)businessObject;

            var lines = purchase.Lines;
            // Only lines whose runtime type implements the interface named
            // IPurchaseEventFinancialLine are kept. Cast throws InvalidCastException for such a
            // line that does not derive from the concrete financial line class.
            IEnumerable<VALNEVIKHuxleyBE.PurchaseEventFinancialLine> finlines = lines.Where(t => t != null).Where(t => t.GetType().GetInterface("IPurchaseEventFinancialLine", false) != null).Cast<VALNEVIKHuxleyBE.PurchaseEventFinancialLine>().Distinct(new PurchaseEventFinanceLineComparer());

            // Each flag records whether at least one line of that concrete class is present.
            var hasMiscLine = finlines.OfType<VALNEVIKHuxleyBE.PurchaseEventMiscellaneousLine>().Any();
            var hasProfLine = finlines.OfType<VALNEVIKHuxleyBE.PurchaseEventProfessionalLine>().Any();
            var hasGenericLine = finlines.OfType<VALNEVIKHuxleyBE.PurchaseEventLine>().Any();
            var hasItemLine = finlines.OfType<VALNEVIKHuxleyBE.PurchaseEventItemLine>().Any();
            
            var hybridUi = args.Context.Preferences.UseHybridLayout;

            // With the hybrid layout, item and generic lines count as one layout. Item plus
            // generic lines pass in hybrid and fail otherwise; miscellaneous plus item lines fail
            // either way.
            List<bool> layoutTypes = new List<bool> { hasMiscLine, hasProfLine };
            if(hybridUi)
                layoutTypes.Add(hasItemLine || hasGenericLine);
            else
                layoutTypes.AddRange(new[] { hasItemLine, hasGenericLine});

            // At most one layout flag may be set; an event with no financial lines passes.
            if (layoutTypes.Count(t => t) > 1)
            {
                args.Result.Code = ValidationCodes.ValidationPurchaseLayoutNotValid;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Treats two financial lines as equal when they have the same runtime type; the hash code
        /// comes from the line instance itself.
        /// </summary>
        private class PurchaseEventFinanceLineComparer : IEqualityComparer<VALNEVIKHuxleyBE.PurchaseEventFinancialLine>
        {
            public bool Equals(VALNEVIKHuxleyBE.PurchaseEventFinancialLine x, VALNEVIKHuxleyBE.PurchaseEventFinancialLine y)
            {
                return x.GetType().Equals(y.GetType());
            }
            public int GetHashCode(VALNEVIKHuxleyBE.PurchaseEventFinancialLine obj)
            {
                return obj.GetHashCode();
            }
        }

        #endregion

        #region Validation For Historical Layout

        /// <summary>
        /// This method ensures that Historical lines are the only line type that can exist on a Purchase Historical Transaction.
        /// </summary>
        public static bool ValidationSingleHistoricalLineAndNoOtherLineType(Object businessObject, VALNEVIK.Huxley.ValidationFramework.BusinessRuleArgs args)
        {
            var purchase = (IPurchaseEvent) businessObject;
            var purchaseHistoricalLines = purchase.Lines.OfType<IPurchaseEventHistoricalLine>();
            // Fails when there are two or more historical lines, or one historical line alongside
            // any other line. One historical line plus one item line gives two lines and fails.
            if ((purchaseHistoricalLines.Count() != 0 && purchaseHistoricalLines.Count() > 1) || (purchaseHistoricalLines.Count() != 0 && (purchase.Lines.Count > 1)))
            {
                args.Result.Code = ValidationCodes.ValidationPurchaseUnableToHaveMoreThanOneHistoricalLine;
                return false;
            }
            return true;
        }
        #endregion

        #region Validation for Taxable Payments Reporting

        public static bool ValidationTaxReportableValid(Object businessObject, VALNEVIK.Huxley.ValidationFramework.BusinessRuleArgs args)
        {
            var purchase = (IPurchaseEvent)businessObject;
            // The `== true` comparison means the rule does work only when TaxablePaymentsReporting
            // is set to true; otherwise it passes.
            if (purchase.TaxablePaymentsReporting == true)
            {
                // A reportable event with no card, or a card id that loads no card, falls through
                // to the cards-only code.
                if (purchase.CardId != null)
                {
                    var uow = args.DataSession as IUnitOfWork;
                    var cardId = purchase.CardId.Value;
                    var card = args.Context.GetObjectById<ISAPICardService, ICard>(uow, cardId);
                    if (card != null)
                    {
                        if (card.Type == CardType.Vendor)
                        {
                            return true; 
                        }
                        args.Result.Code = ValidationCodes.ValidationTaxablePaymentsReportingIsNotVenderCard;
                        // The card's actual type is passed as the parameter so the message can
                        // name it.
                        args.Result.Parameters = new Object[] { card.Type };
                        return false;

                    }
                }
                args.Result.Code = ValidationCodes.ValidationTaxablePaymentsReportingIsForCardsOnly;
                return false;
            }
            return true;
        }
        #endregion
    }
}
