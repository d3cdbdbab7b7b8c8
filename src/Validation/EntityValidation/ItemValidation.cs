/*
 * Item business rules that check an item's accounts, custom lists and fields, price matrix,
 * history lines and type flags, plus stored-data checks on its number, sales, purchases and
 * inventory state. Each rule method takes the item as an object plus BusinessRuleArgs and returns
 * true to pass; when it fails it writes a ValidationCodes value to args.Result.Code first and then
 * returns false. Account rules look up ids in args.Context.AccountTreeSummary. Rules that compare
 * against saved data load the stored item through args.Context.GetObjectById, or query the item
 * repository from the company file's RepositoryFactory within the args.DataSession unit of work.
 * Limits for the count rules come from args.Rule.Parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.PremiumFeature;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;


namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class ItemValidation
    {

        /// <summary>
        /// Picks which purchase-side account must exist from the three type flags: purchased and
        /// not inventoried (whether sold or not) needs the expense account; sold and inventoried
        /// (whether purchased or not) needs the cost-of-sales account; every other combination,
        /// such as purchased and inventoried but not sold, passes with no check. For example,
        /// IsPurchased=true, IsSold=true, IsInventoried=false takes the second branch and only
        /// ExpenseAccountId is checked.
        /// </summary>
        public static bool ValidateErrorsForBuyAcc(object businessObject, BusinessRuleArgs args)
        {
            IItem item = (IItem)businessObject;

            // Both lookups run before the branch. An unset id gives null, and so does an id with
            // no matching node in the tree, so either one ends in the same not-found code below.
            IAccountTreeNodeSummary salesAccount = item.CostOfSalesAccountId.HasValue ? args.Context.AccountTreeSummary.FirstOrDefault(a => a.Id == item.CostOfSalesAccountId) : null;
            IAccountTreeNodeSummary expenseAccount = item.ExpenseAccountId.HasValue ? args.Context.AccountTreeSummary.FirstOrDefault(a => a.Id == item.ExpenseAccountId) : null;

            // Header accounts fail here. This rule only checks that the account exists and is not
            // a header; whether the account type fits is left to ValidateWarningsForBuyAcc.
            if (item.IsPurchased && !item.IsSold && !item.IsInventoried)
            {
                if (expenseAccount == null)
                {
                    args.Result.Code = ValidationCodes.ItemAssociatedExpenseAccountNotFoundException;
                    return false;
                }
                else
                {
                    if (expenseAccount.IsHeader)
                    {
                        args.Result.Code = ValidationCodes.ItemAssociatedAccountIsHeaderException;
                        return false;
                    }
                }
            }
            else if (item.IsPurchased && item.IsSold && !item.IsInventoried)
            {
                if (expenseAccount == null)
                {
                    args.Result.Code = ValidationCodes.ItemAssociatedExpenseAccountNotFoundException;
                    return false;
                }
                else
                {
                    if (expenseAccount.IsHeader)
                    {
                        args.Result.Code = ValidationCodes.ItemAssociatedAccountIsHeaderException;
                        return false;
                    }
                }
            }
            else if ((!item.IsPurchased && item.IsSold && item.IsInventoried) || (item.IsPurchased && item.IsSold && item.IsInventoried))
            {
                if (salesAccount == null)
                {
                    args.Result.Code = ValidationCodes.ItemAssociatedCOSAccountNotFoundException;
                    return false;
                }
                else
                {
                    if (salesAccount.IsHeader)
                    {
                        args.Result.Code = ValidationCodes.ItemAssociatedAccountIsHeaderException;
                        return false;
                    }
                }
            }
            return true;

        }

        /// <summary>
        /// Only sold items need an income account. An item that is not sold passes no matter what
        /// IncomeAccountId holds.
        /// </summary>
        public static bool ValidateErrorsForSellAcc(object businessObject, BusinessRuleArgs args)
        {
            IItem item = (IItem)businessObject;

            if (item.IsSold)
            {
                // Both an unset IncomeAccountId and an id missing from the account tree give
                // ItemAssociatedAccountNotFoundException. Callers cannot use this code to tell the
                // two cases apart.
                if (item.IncomeAccountId.HasValue)
                {
                    IAccountTreeNodeSummary incomeAccount = args.Context.AccountTreeSummary.FirstOrDefault(a => a.Id == item.IncomeAccountId);

                    if (incomeAccount == null)
                    {
                        args.Result.Code = ValidationCodes.ItemAssociatedAccountNotFoundException;
                        return false;
                    }
                    else
                    {
                        if (incomeAccount.IsHeader)
                        {
                            args.Result.Code = ValidationCodes.ItemAssociatedAccountIsHeaderException;
                            return false;
                        }
                    }
                }
                else
                {
                    args.Result.Code = ValidationCodes.ItemAssociatedAccountNotFoundException;
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// The lookup runs even when the item is not inventoried, but its result is used only
        /// inside the IsInventoried branch. An inventoried item needs an asset account that exists
        /// and is not a header.
        /// </summary>
        public static bool ValidateErrorsForAssetAcc(object businessObject, BusinessRuleArgs args)
        {
            IItem item = (IItem)businessObject;
            IAccountTreeNodeSummary inventoryAssetAccount = item.AssetAccountId.HasValue ? args.Context.AccountTreeSummary.FirstOrDefault(a => a.Id == item.AssetAccountId) : null;

            if (item.IsInventoried)
            {
                if (inventoryAssetAccount == null)
                {
                    args.Result.Code = ValidationCodes.ItemAssociatedInventoryAccountNotFoundException;
                    return false;
                }
                else
                {
                    if (inventoryAssetAccount.IsHeader)
                    {
                        args.Result.Code = ValidationCodes.ItemAssociatedAccountIsHeaderException;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Follows the same branch layout as ValidateErrorsForBuyAcc but checks the account type
        /// instead of its existence. A missing account passes here, because the matching error rule
        /// reports it. Only Expense and Cost types are accepted for both the expense account and
        /// the cost-of-sales account.
        /// </summary>
        public static bool ValidateWarningsForBuyAcc(object businessObject, BusinessRuleArgs args)
        {
            IItem item = (IItem)businessObject;

            IAccountTreeNodeSummary salesAccount = item.CostOfSalesAccountId.HasValue ? args.Context.AccountTreeSummary.FirstOrDefault(a => a.Id == item.CostOfSalesAccountId) : null;
            IAccountTreeNodeSummary expenseAccount = item.ExpenseAccountId.HasValue ? args.Context.AccountTreeSummary.FirstOrDefault(a => a.Id == item.ExpenseAccountId) : null;

            if (item.IsPurchased && !item.IsSold && !item.IsInventoried)
            {
                // Example: an expense account of type Income fails with
                // ItemExpenseAccountTypeNotValidException. An account of type Cost passes.
                if (expenseAccount != null && expenseAccount.AccountType != AccountType.Expense && expenseAccount.AccountType != AccountType.Cost)
                {
                    args.Result.Code = ValidationCodes.ItemExpenseAccountTypeNotValidException;
                    return false;
                }
            }
            else if (item.IsPurchased && item.IsSold && !item.IsInventoried)
            {
                if (expenseAccount != null && expenseAccount.AccountType != AccountType.Expense && expenseAccount.AccountType != AccountType.Cost)
                {
                    args.Result.Code = ValidationCodes.ItemExpenseAccountTypeNotValidException;
                    return false;
                }
            }
            else if ((!item.IsPurchased && item.IsSold && item.IsInventoried) || (item.IsPurchased && item.IsSold && item.IsInventoried))
            {
                if (salesAccount != null && salesAccount.AccountType != AccountType.Expense && salesAccount.AccountType != AccountType.Cost)
                {
                    args.Result.Code = ValidationCodes.ItemCOSAccountTypeNotValidException;
                    return false;
                }
            }
        
            return true;

        }

        /// <summary>
        /// A sold item whose income account exists but is not of type Income fails. A missing
        /// account passes, because ValidateErrorsForSellAcc reports that case.
        /// </summary>
        public static bool ValidateWarningsForSellAcc(object businessObject, BusinessRuleArgs args)
        {
            IItem item = (IItem)businessObject;
            IAccountTreeNodeSummary incomeAccount = item.IncomeAccountId.HasValue ? args.Context.AccountTreeSummary.FirstOrDefault(a => a.Id == item.IncomeAccountId) : null;

            if (item.IsSold)
            {
                if (incomeAccount != null && incomeAccount.AccountType != AccountType.Income)
                {
                    args.Result.Code = ValidationCodes.ItemIncomeAccountTypeNotValidException;
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Non-inventoried items pass at once. For inventoried items, the null-conditional
        /// comparison makes a missing account fail as well: null?.AccountType is null, which is not
        /// Asset. So unlike the other warning rules, an unset AssetAccountId also produces
        /// ItemInventoryAccountTypeNotValidException.
        /// </summary>
        public static bool ValidateWarningsForAssetAcc(object businessObject, BusinessRuleArgs args)
        {
            IItem item = (IItem)businessObject;
            if (!item.IsInventoried)
            {
                return true;
            }
            IAccountTreeNodeSummary inventoryAssetAccount = item.AssetAccountId.HasValue ? args.Context.AccountTreeSummary.FirstOrDefault(a => a.Id == item.AssetAccountId) : null;
            if (inventoryAssetAccount?.AccountType == AccountType.Asset)
            {
                return true;
            }
            args.Result.Code = ValidationCodes.ItemInventoryAccountTypeNotValidException;
            return false;
        }

        /// <summary>
        /// Passes only when IsInactive is false. This rule does not check whether the item is new
        /// or already stored.
        /// </summary>
        public static bool IsInactiveIsFalseWarning(object businessObject, BusinessRuleArgs args)
        {
            IItem item = (IItem)businessObject;

            if (!item.IsInactive)
            {
                return true;
            }
            else
            {
                args.Result.Code = ValidationCodes.ItemCannotBeCreatedAsInactiveException;
                return false;
            }


        }

        /// <summary>
        /// Asks the repository, within the current data session, which item id holds this
        /// ItemNumber. A result of 0 is taken as no holder. A result equal to item.Id is the item
        /// itself, so re-saving an item under its own number passes. Any other id means a different
        /// item owns the number.
        /// </summary>
        public static bool ValidateDuplicateItemNumber(object businessObject, BusinessRuleArgs args)
        {
            var item = (IItem)businessObject;
            var companyFile = (ISAPICompanyFile)args.CompanyFile;

            var itemRepository = (IItemRepository) companyFile.RepositoryFactory.GetRepository<ISAPIItem>();

            var itemId = itemRepository.GetItemIdByItemNumber((IUnitOfWork)args.DataSession, item.ItemNumber);

            if (itemId != 0 && itemId != item.Id)
            {
                args.Result.Code = ValidationCodes.ItemNumberNotUniqueException;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Blocks renumbering an item that already has sale or purchase item lines. A null previous
        /// number means the repository found no stored number for item.Id, so a new item always
        /// passes.
        /// </summary>
        public static bool ValidateChangedItemNumber(object businessObject, BusinessRuleArgs args)
        {
            var item = (IItem)businessObject;

            var companyFile = (ISAPICompanyFile) args.CompanyFile;
            var uow = (IUnitOfWork) args.DataSession;

            var itemRepository = (IItemRepository) companyFile.RepositoryFactory.GetRepository<ISAPIItem>();
            var itemNumberBefore = itemRepository.GetItemNumberByItemId(uow, item.Id);

            // Example: a stored number of "A100" and an incoming "A200" counts as a change. The
            // comparison is an exact string inequality, so it is case-sensitive.
            var isItemNumberChanged = (itemNumberBefore != null && item.ItemNumber != itemNumberBefore);
            
            if (isItemNumberChanged)
            {
                // Check for sales or purchases applied to this item
                var bhItem = (Huxley.BusinessLayer.Entities.Item)
                    args.Context.GetObjectById<ISAPIItemService, IItem>(args.DataSession, item.Id);

                if (bhItem.SaleEventItemLine.Count > 0 || bhItem.PurchaseEventItemLine.Count > 0)
                {
                    args.Result.Code = ValidationCodes.ItemNumberNotUpdatableException;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only history lines flagged IsNew are checked. Each one fails if the repository already
        /// holds any line for this item with the same HistoryYear and HistoryPeriod. New lines are
        /// not compared with each other, only with stored data.
        /// </summary>
        public static bool ValidateDuplicateHistoryLine(object businessObject, BusinessRuleArgs args)
        {
            var item = (IItem)businessObject;
            var companyFile = (ISAPICompanyFile) args.CompanyFile as ISAPICompanyFile;
            var uow = (IUnitOfWork) args.DataSession;
            var itemRepository = (IItemRepository)companyFile.RepositoryFactory.GetRepository<ISAPIItem>();

            foreach (var historyLine in item.HistoryLines)
            {
                if (historyLine.IsNew)
                {
                    var duplicateLines = itemRepository.GetItemHistoryLinesByYearPeriod(uow, item.Id, historyLine.HistoryYear, historyLine.HistoryPeriod);
                    if (duplicateLines.Count() > 0)
                    {
                        args.Result.Code = ValidationCodes.ItemHistoryDuplicateLineException;
                        return false;

                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Stops IsSold from being cleared on a stored item that has sale transactions. A new item
        /// (no stored bhItem) passes. The check reads only the incoming flag, so an item that stays
        /// sold passes without querying transactions.
        /// </summary>
        public static bool ValidateIsSold(object businessObject, BusinessRuleArgs args)
        {
            var item = (IItem)businessObject;
            var companyFile = (ISAPICompanyFile)args.CompanyFile as ISAPICompanyFile;
            var uow = (IUnitOfWork)args.DataSession;
            var itemRepository = (IItemRepository)companyFile.RepositoryFactory.GetRepository<ISAPIItem>();
            var bhItem = args.Context.GetObjectById<ISAPIItemService, IItem>(args.DataSession, item.Id);

            if (bhItem != null)
            {
                // Because of &&, the transaction query runs only when the incoming item is not
                // sold. It goes through the unit of work's Memoizer with the same function and
                // arguments that HasSalesOrPurchases uses.
                if (!item.IsSold && uow.Memoizer.GetOrAddResult(itemRepository.HasSaleTransactionsByItem, uow, bhItem.Id))
                {
                    args.Result.Code = ValidationCodes.ItemIsSoldCannotBeRemoved;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Mirror of ValidateIsSold for purchases. Here businessObject is cast to the concrete
        /// business-layer Item instead of IItem.
        /// </summary>
        public static bool ValidateIsPurchased(object businessObject, BusinessRuleArgs args)
        {
            var item = (Huxley.BusinessLayer.Entities.Item)businessObject;
            var companyFile = (ISAPICompanyFile)args.CompanyFile as ISAPICompanyFile;
            var uow = (IUnitOfWork)args.DataSession;
            var itemRepository = (IItemRepository)companyFile.RepositoryFactory.GetRepository<ISAPIItem>();

            var bhItem = args.Context.GetObjectById<ISAPIItemService, IItem>(args.DataSession, item.Id);
            if (bhItem != null)
            {
                if (!item.IsPurchased && uow.Memoizer.GetOrAddResult(itemRepository.HasPurchaseTransactionsByItem, uow, bhItem.Id))
                {
                    args.Result.Code = ValidationCodes.ItemIsPurchasedCannotBeRemoved;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Compares the stored item's IsInventoried with the incoming one and checks only the two
        /// transitions. Becoming inventoried needs no recorded sales or purchases. Ceasing to be
        /// inventoried needs no inventory journal activity. An unchanged flag, or an item with no
        /// stored copy, passes.
        /// </summary>
        public static bool ValidateIsInventoried(object businessObject, BusinessRuleArgs args)
        {
            var docItem = (IItem)businessObject;
            var companyFile = (ISAPICompanyFile)args.CompanyFile as ISAPICompanyFile;
            var uow = (IUnitOfWork)args.DataSession;
            var itemRepository = (IItemRepository)companyFile.RepositoryFactory.GetRepository<ISAPIItem>();

            var bhItem = args.Context.GetObjectById<ISAPIItemService, IItem>(args.DataSession, docItem.Id);
            if (bhItem != null)
            {
                if (!bhItem.IsInventoried)
                {
                    // If from now on item will be inventoried
                    if (docItem.IsInventoried)
                    {
                        // We need to ensure that item wasn't sold or bought in the past
                        if (HasSalesOrPurchases(uow, docItem.Id, itemRepository))
                        {
                            args.Result.Code = ValidationCodes.ItemsThatHaveRecordedTransactionsCannotBecomeInventoried;
                            return false;
                        }
                    }
                }
                else
                {
                    // If item was inventoried we want to ensure that it doesn't have any journal entries 
                    if (!docItem.IsInventoried)
                    {
                        // The stored item's InventoriedItem id is passed along because one of the
                        // journal checks, the auto-build line, is keyed by that id instead of the
                        // item id.
                        var inventoriedItem = bhItem.InventoriedItem;

                        if (HasJournalEntries(uow, bhItem.Id, inventoriedItem.Id, itemRepository, args))
                        {
                            args.Result.Code = ValidationCodes.ItemCannotBecomeNonInventoriedBecauseOfJournalEntries;
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks sales first and returns as soon as either query is true, so the purchase query is
        /// skipped when sales exist. Both queries go through the unit of work's Memoizer.
        /// </summary>
        public static bool HasSalesOrPurchases(IUnitOfWork uow, int itemId, IItemRepository itemRepository)
        {
            var hasSaleTransactions = uow.Memoizer.GetOrAddResult(itemRepository.HasSaleTransactionsByItem, uow, itemId);
            if (hasSaleTransactions) return true;

            var hasPurchaseTransactions = uow.Memoizer.GetOrAddResult(itemRepository.HasPurchaseTransactionsByItem, uow, itemId);
            if (hasPurchaseTransactions) return true;

            return false;
        }

        /// <summary>
        /// The || chain evaluates from left to right and stops at the first repository check that
        /// returns true, so later queries run only when every earlier one is false. All checks use
        /// itemId except HasAutoBuildLineForInventoriedItem, which uses inventoriedItemId. The
        /// optional args is not read.
        /// </summary>
        public static bool HasJournalEntries(IUnitOfWork uow, int itemId, int inventoriedItemId, Huxley.BusinessLayer.API.Repositories.IItemRepository itemRepository, BusinessRuleArgs args = null)
        {
            return itemRepository.HasBuildItemEventLineByItem(uow, itemId) ||
            itemRepository.HasBuildItemEventLineTemplateByItem(uow, itemId) ||
            itemRepository.HasInventoryAdjustmentEventLineByItem(uow, itemId) ||
            itemRepository.HasInventoryAdjustmentEventLineTemplateByItem(uow, itemId) ||
            itemRepository.HasAutoBuildLineForInventoriedItem(uow, inventoriedItemId) ||
            itemRepository.HasInventoryPoolByItem(uow, itemId) ||
            itemRepository.HasInventoryTransactionByItem(uow, itemId) ||
            itemRepository.HasReceiveItemEventLineByItem(uow, itemId) ||
            itemRepository.HasReceiveItemEventLineTemplateByItem(uow, itemId);
        }

        /// <summary>
        /// Each custom list value id is resolved to its list. Every list that is found must be of
        /// type General, and no two values may come from lists with the same ListIndex. An empty
        /// collection passes without any lookups.
        /// </summary>
        public static bool CustomListValueIdIsValid(object businessObject, BusinessRuleArgs args)
        {
            var item = (IItem)businessObject;

            if (item.CustomListValues.Count > 0)
            {
                // Make sure any CustomLists associated with the Item's CustomListValue's are type CustomListType.General
                IList<int> customListIndexes = new List<int>();

                foreach (var clv in item.CustomListValues)
                {
                    var bhCustomListValue =
                        args.Context.GetObjectById<ISAPICustomListValueService, ICustomListValue>(args.DataSession, clv);

                    // A value id that cannot be loaded is reported with the same code as a
                    // non-General list.
                    if (bhCustomListValue == null)
                    {
                        // Custom list values cannot be retrieved
                        args.Result.Code = ValidationCodes.ItemCustomListTypeMustBeGeneral;
                        return false;
                    }

                    ICustomList customList =
                        args.Context.GetObjectById<ISAPICustomListService, ICustomList>(args.DataSession,
                            bhCustomListValue.CustomListId);

                    // A value whose list cannot be loaded is skipped and adds no index, so it
                    // cannot trigger a type or duplicate failure.
                    if (customList != null)
                    {
                        if (customList.Type == CustomListType.General)
                        {
                            customListIndexes.Add(customList.ListIndex);
                        }
                        else
                        {
                            // Reject! CustomListType must be CustomListType.General
                            args.Result.Code = ValidationCodes.ItemCustomListTypeMustBeGeneral;
                            return false;
                        }
                    }
                }

                // Check for duplicate CustomList.Index
                if (customListIndexes.GroupBy(i => i).Where(g => g.Count() > 1).Count() > 0)
                {
                    args.Result.Code = ValidationCodes.ItemCustomListContainsDuplicateIndex;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The limit comes from the rule's parameters only when there is exactly one. With none,
        /// with several, or with a value that does not parse, max stays 0 or is set to 0 by
        /// TryParse, so any non-empty collection fails. Example: a parameter of "3" and four values
        /// gives 4 &gt; 3, which fails.
        /// </summary>
        public static bool CustomListValuesMax(object businessObject, BusinessRuleArgs args)
        {
            IItem item = (IItem)businessObject;

            int max = 0;

            if (args.Rule.Parameters.Count() == 1)
            {
                int.TryParse(args.Rule.Parameters.ElementAt(0).Value, out max);
            }

            if (item.CustomListValues.Count > max)
            {
                args.Result.Code = ValidationCodes.ItemCustomListValuesCollectionSizeLimitExceeded;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Works like CustomListValuesMax, but applied to CustomFieldValues with its own failure
        /// code. A missing or unparsable limit likewise means any non-empty collection fails.
        /// </summary>
        public static bool CustomFieldValuesMax(object businessObject, BusinessRuleArgs args)
        {
            IItem item = (IItem)businessObject;

            int max = 0;

            if (args.Rule.Parameters.Count() == 1)
            {
                int.TryParse(args.Rule.Parameters.ElementAt(0).Value, out max);
            }

            if (item.CustomFieldValues.Count > max)
            {
                args.Result.Code = ValidationCodes.ItemCustomFieldValuesLimitExceeded;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Groups field values by Index. Any index that appears more than once fails. An empty
        /// collection passes.
        /// </summary>
        public static bool CustomFieldValuesNoDuplicateIndex(object businessObject, BusinessRuleArgs args)
        {
            if (((IItem)businessObject).CustomFieldValues.GroupBy(c => c.Index).Where(g => g.Count() > 1).Count() > 0)
            {
                args.Result.Code = ValidationCodes.ItemCustomFieldValuesContainsDuplicateIndex;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Counts the distinct PriceLevelId values in the sold item's price matrix and fails when
        /// that count is above the single parameter. With no usable parameter, max is 0, so any
        /// non-empty matrix fails. An item with no SoldItem passes.
        /// </summary>
        public static bool ValidateSoldItemQuantityForDuplicates(object businessObject, BusinessRuleArgs args)
        {
            IItem item = (IItem)businessObject;

            if (item.SoldItem != null)
            {
                int max = 0;

                if (args.Rule.Parameters.Count() == 1)
                {
                    int.TryParse(args.Rule.Parameters.ElementAt(0).Value, out max);
                }

                // Example: lines with price levels 1, 1 and 2 form two groups, so a parameter of 2
                // passes and a parameter of 1 fails.
                if (item.SoldItem.PriceMatrix.GroupBy(l => l.PriceLevelId).Count() > max)
                {
                    args.Result.Code = ValidationCodes.SoldItemContainsDuplicateQuantityPrice;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads MAX and DEFAULT from the rule's parameters by name. Names are compared after
        /// ToUpper, so "max" and "Max" also match. Either value stays 0 when its parameter is
        /// absent or does not parse. An item with no SoldItem, or with an empty matrix, passes.
        /// </summary>
        public static bool ValidateMaxQtySetForPriceMatrix(object businessObject, BusinessRuleArgs args)
        {
            IItem item = (IItem)businessObject;

            if (item.SoldItem != null && item.SoldItem.PriceMatrix.Count > 0)
            {
                int max = 0;
                int defaulQuantity = 0;

                foreach (RuleParameter parameter in args.Rule.Parameters)
                {
                    if (parameter.Name.ToUpper().CompareTo("MAX") == 0)
                    {
                        int.TryParse(parameter.Value, out max);
                    }

                    if (parameter.Name.ToUpper().CompareTo("DEFAULT") == 0)
                    {
                        int.TryParse(parameter.Value, out defaulQuantity);
                    }
                }

                // Lines are grouped by Quantity and ordered by ascending key, so lines with the
                // same quantity count as one break point.
                IOrderedEnumerable<IGrouping<double, ISoldItemPriceMatrixLine>> priceMatrix =
                        item.SoldItem.PriceMatrix.GroupBy(i => i.Quantity).OrderBy(s => s.Key);

                // If the first Price Break Point != default quantity
                if (priceMatrix.Where(l => l.Key >= 0).ElementAt(0).Key != defaulQuantity)
                {
                    args.Result.Code = ValidationCodes.SoldItemPriceMatrixNotZeroBreakPointException;
                    return false;
                }

                // Counts the distinct quantities, negative ones included. In the example above
                // there are 3 keys, so a MAX of 2 fails with
                // SoldItemPriceMatrixBreakPointsMaxReached.
                if (priceMatrix.Count() > max)
                {
                    args.Result.Code = ValidationCodes.SoldItemPriceMatrixBreakPointsMaxReached;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A history line that sets either SoldUnits or SoldAmount must set both, and the item must
        /// be sold. Lines that set neither are ignored. Example: SoldUnits=5 with SoldAmount unset
        /// on a sold item fails with the mismatch code, and the same line on an unsold item fails
        /// with ItemTypeSoldMustTrackSalesHistoryException. The first failing line ends the loop.
        /// </summary>
        public static bool ValidateSoldHistory(object businessObject, BusinessRuleArgs args)
        {
            IItem item = (IItem)businessObject;

            if (item.HistoryLines.Count() > 0)
            {
                foreach (IItemHistoryLine itemHistoryLine in item.HistoryLines)
                {
                    if (itemHistoryLine.SoldUnits.HasValue || itemHistoryLine.SoldAmount.HasValue)
                    {
                        if (item.IsSold)
                        {
                            if (!(itemHistoryLine.SoldUnits.HasValue && itemHistoryLine.SoldAmount.HasValue))
                            {
                                args.Result.Code = ValidationCodes.ItemHistoryLineUnitsAmountMismatchException;
                                return false;
                            }
                        }
                        else
                        {
                            args.Result.Code = ValidationCodes.ItemTypeSoldMustTrackSalesHistoryException;
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Purchase-side twin of ValidateSoldHistory. It pairs BoughtUnits with PurchaseAmount and
        /// requires IsPurchased.
        /// </summary>
        public static bool ValidatePurchaseHistory(object businessObject, BusinessRuleArgs args)
        {
            IItem item = (IItem)businessObject;

            if (item.HistoryLines.Count() > 0)
            {
                foreach (IItemHistoryLine itemHistoryLine in item.HistoryLines)
                {
                    if (itemHistoryLine.BoughtUnits.HasValue || itemHistoryLine.PurchaseAmount.HasValue)
                    {
                        if (item.IsPurchased)
                        {
                            if (!(itemHistoryLine.BoughtUnits.HasValue && itemHistoryLine.PurchaseAmount.HasValue))
                            {
                                args.Result.Code = ValidationCodes.ItemHistoryLinePurchaseUnitsAmountMismatchException;
                                return false;
                            }
                        }
                        else
                        {
                            args.Result.Code = ValidationCodes.ItemTypeBoughtMustTrackPurchaseHistoryException;
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        public static bool ValidatePremiumFeatureItemLimit(object businessObject, BusinessRuleArgs args)
        {

            // Nested Delegated to check if the passed-in Item is a LimitItem
            Func<IItem, bool> IsLimitItem = (IItem candidate) =>
            {
                return candidate.IsInventoried && !candidate.IsInactive;
            };
            // The as-cast gives null for anything that is not an IItem. The call to IsLimitItem
            // then throws inside the try, and the catch passes the rule.
            var item = businessObject as IItem;

            try
            {
                // If the Item isn't LimitItem, exit with a pass result
                if (!IsLimitItem(item))
                {
                    return true;
                }

                // The company file is only needed after the cheap flag test, so the premium
                // feature service is not queried for items that do not count toward the limit.
                var companyFile = (ISAPICompanyFile) (object) args.CompanyFile as ISAPICompanyFile;

                // Get the status of the Inventory premium feature; if it isn't restricted, exit with a pass result
                var premiumFeatureStatus =
                    companyFile.Application.CreateService<IPremiumFeatureService>(companyFile).GetFeatureStatus(
                        (object)args.CompanyFile as ISAPICompanyFile, "Inventory");

                if (!premiumFeatureStatus.IsRestricted)
                {
                    return true;
                }

                // A stored item that already counted toward the limit passes, so only changes that
                // add a new limited item are rejected. Examples are creating one, or making an
                // item inventoried or active again.
                var bhItem = args.Context.GetObjectById<ISAPIItemService, IItem>(args.DataSession, item.Id);
				if (bhItem != null && IsLimitItem(bhItem))
				{
                    return true;
                }

                args.Result.Code = ValidationCodes.ItemLimitPremiumFeatureRestrictionException;
                return false;
            }
            catch       // any failure, exit with a pass result since validation is not the place to handle premium feature rule
            {
                return true;
            }
        }

        /// <summary>
        /// Returns true for every item and never writes args.Result.
        /// </summary>
        public static bool ImageMaxLength(object businessObject, BusinessRuleArgs args)
        {
            return true;
        }
    }
}
