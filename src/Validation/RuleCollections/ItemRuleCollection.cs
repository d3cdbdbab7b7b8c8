namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using System.Collections.Generic;

    using VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.ValidationFramework;


    /// <summary>
    /// Rule Collection for VALNEVIK.Huxley.API.Entities.Item class
    /// </summary>
    public class ItemRuleCollection : RuleCollection<IItem>
    {

        /// <summary>
        /// Rule Property - Item Number
        /// </summary>
        private const string PROPERTY_ITEM_NUMBER = "ItemNumber";

        /// <summary>
        /// Rule Property - Item Name
        /// </summary>
        private const string PROPERTY_ITEM_NAME = "ItemName";

        /// <summary>
        /// Rule Property - Item Description
        /// </summary>
        private const string PROPERTY_DESCRIPTION = "ItemDescription";

        /// <summary>
        /// Rule Property - Is Sold Flag
        /// </summary>
        private const string PROPERTY_IS_SOLD = "IsSold";

        /// <summary>
        /// Rule Property - Is Purchased Flag
        /// </summary>
        private const string PROPERTY_IS_PURCHASED = "IsPurchased";

        /// <summary>
        /// Rule Property - Is Inventoried Flag
        /// </summary>
        private const string PROPERTY_IS_INVENTORIED = "IsInventoried";

        /// <summary>
        /// Rule Property - Custom List Value Identifier
        /// </summary>
        private const string PROPERTY_CUSTOM_LIST_VALUE_ID = "CustomListValueId";

        /// <summary>
        /// Rule Property - Custom List Values
        /// </summary>
        private const string PROPERTY_CUSTOM_LIST_VALUES = "CustomListValues";

        /// <summary>
        /// Rule Property - Custom Field Values
        /// </summary>
        private const string PROPERTY_CUSTOM_FIELD_VALUES = "CustomFieldValues";

        /// <summary>
        /// Rule Property - Sell Unit Of Measure
        /// </summary>
        private const string PROPERTY_SELL_UNIT_MEASURE = "SellingUnitOfMeasure";

        /// <summary>
        /// Rule Property - Buy Unit of Measure
        /// </summary>
        private const string PROPERTY_BUY_UNIT_MEASURE = "BuyingUnitOfMeasure";

        /// <summary>
        /// Rule Property - Numbe rof items per sell unit measure
        /// </summary>
        private const string PROPERTY_NUMBER_ITEMS_PER_SELLING_UNIT = "NumberItemsPerSellingUnit";

        /// <summary>
        /// Rule Property - Numbe rof items per buy unit measure
        /// </summary>
        private const string PROPERTY_NUMBER_ITEMS_PER_BUYING_UNIT = "NumberItemsPerBuyingUnit";

        /// <summary>
        /// Rule Property - Sold Units
        /// </summary>
        private const string PROPERTY_SOLD_UNITS = "SoldUnits";

        /// <summary>
        /// Rule Property - Bought Units
        /// </summary>
        private const string PROPERTY_BOUGHT_UNITS = "BoughtUnits";

        /// <summary>
        /// Rule Property - ItemHistoryLine
        /// </summary>
        private const string PROPERTY_ITEM_HISTORY_LINE = "HistoryLines";

        /// <summary>
        /// Rule Property - BuyAccount Id
        /// </summary>
        private const string PROPERTY_BUY_ACCT_ID = "BuyAcctId";

        /// <summary>
        /// Rule Property - SellAccount Id
        /// </summary>
        private const string PROPERTY_SELL_ACCT_ID = "SellAcctId";

        /// <summary>
        /// Rule Property - InventoryAccount Id
        /// </summary>
        private const string PROPERTY_INVENTORY_ACCT_ID = "InventoriedAcctId";

        /// <summary>
        /// Rule Propery - ItemImage
        /// </summary>
        private const string PROPERTY_ITEM_IMAGE = "ItemImage";

        /// <summary>
        /// Rule Propery - Is Inactive Flag
        /// </summary>
        private const string PROPERTY_IS_INACTIVE = "IsInactive";

        /// <summary>
        /// Rule Property - ItemCount
        /// </summary>
        private const string TOTAL_ITEM_COUNT = "ItemCount";

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemRuleCollection" /> class.
        /// </summary>
        public ItemRuleCollection(ICompanyFile companyFile)
        {
            // The item limit rule is registered only when the application setting enforces premium
            // feature subscriptions. Without enforcement, no count of items is ever rejected here.
            // The setting is read once, when the collection is built, so a change does not affect
            // collections already created.
            if (companyFile.Application.ConfigurationSettings.EnforcePremiumFeatureSubscriptions)
            {
                // The property is ItemCount, which is not a field listed among the other item
                // properties, so the error is reported against the total rather than a single
                // field. RuleType.Database marks it apart from the standard rules, which use the
                // default or RuleType.Standard.
                this.Add(new BusinessRule(ItemValidation.ValidatePremiumFeatureItemLimit, Severity.Error, TOTAL_ITEM_COUNT, "You have exceed your limit of Inventoried Items. Please upgrade your Inventory tier to increase this limit.", RuleType.Database));
            }


            // Item Number
            this.Add(
                new BusinessRule(
                    CommonBusinessRules.StringRequired,
                    Severity.Error,
                    PROPERTY_ITEM_NUMBER,
                    "Item Number may not be blank."));
            // Item Number and Item Name share a limit of 30 characters. Only Item Number is
            // required to be non-blank and free of leading or trailing spaces. Item Name need only
            // be non-null, so an empty name passes.
            this.Add(
                new BusinessRule(
                    CommonBusinessRules.StringMaxLength,
                    Severity.Error,
                    PROPERTY_ITEM_NUMBER,
                    "Item Number Max Length 30") { Parameters = new object[] { 30 } });

            // The leading and trailing space checks are kept as two rules, so each side reports
            // its own message. Together they mean that, for example, " A100 " yields two errors.
            this.Add(
                new BusinessRule(
                    CommonBusinessRules.StringNoLeadingSpaces,
                    Severity.Error,
                    PROPERTY_ITEM_NUMBER,
                    "Item Number cannot contain leading spaces."));
            // The trailing space check stops numbers that look identical in lists, such as "A100"
            // and "A100 ", from being stored as different numbers.
            this.Add(
                new BusinessRule(
                    CommonBusinessRules.StringNoTrailingSpaces,
                    Severity.Error,
                    PROPERTY_ITEM_NUMBER,
                    "Item Number cannot contain trailing spaces."));

            // Item Name
            this.Add(
                new BusinessRule(
                    CommonBusinessRules.StringNotNull,
                    Severity.Error,
                    PROPERTY_ITEM_NAME,
                    "Item Name may not be null."));
            // Item Name uses StringNotNull rather than StringRequired, so it only rejects null. An
            // empty or all-space name is accepted as long as it is no more than 30 characters.
            this.Add(
                new BusinessRule(
                    CommonBusinessRules.StringMaxLength,
                    Severity.Error,
                    PROPERTY_ITEM_NAME,
                    "Item Name Max Length 30") { Parameters = new object[] { 30 } });

            //Description Max lenth is 1000
            this.Add(
                new BusinessRule(
                    CommonBusinessRules.StringMaxLength,
                    Severity.Error,
                    PROPERTY_DESCRIPTION,
                    "Item Description Max Length 1000") { Parameters = new object[] { 1000 } });

            // The duplicate check runs alongside the format rules above. An empty or over-long
            // number can therefore report several errors at once on the same property.
            this.Add(
                          new BusinessRule(
                              ItemValidation.ValidateDuplicateItemNumber,
                              Severity.Error,
                              PROPERTY_ITEM_NUMBER,
                              "Item Number is duplicated"));
            // This rule shares the ItemNumber property with the duplicate check above but is only
            // a warning. Renaming a number already used on sales and purchases is allowed after
            // the user is told; only an actual duplicate blocks the save.
            this.Add(
                new BusinessRule(
                    ItemValidation.ValidateChangedItemNumber,
                    Severity.Warning,
                    PROPERTY_ITEM_NUMBER,
                    "Item Number is used sales & purchase"));

            // Despite the name, this is only a warning about inactive items dropping out of Select
            // From List options. It never stops the item from being saved inactive.
            this.Add(
                new BusinessRule(
                    ItemValidation.IsInactiveIsFalseWarning,
                    Severity.Warning,
                    PROPERTY_IS_INACTIVE,
                    "Inactive item will no longer display in Select From List options."));

            //Item Is Sold
            this.Add(
                new BusinessRule(
                    ItemValidation.ValidateIsSold,
                    Severity.Error,
                    PROPERTY_IS_SOLD,
                    "You have sales on file for this item."));

            //Item Is Purchased
            this.Add(
                new BusinessRule(
                    ItemValidation.ValidateIsPurchased,
                    Severity.Error,
                    PROPERTY_IS_PURCHASED,
                    "You have purchases on file for this item."));

            //Item Is Inventoried
            this.Add(
                new BusinessRule(
                    ItemValidation.ValidateIsInventoried,
                    Severity.Error,
                    PROPERTY_IS_INVENTORIED,
                    "You have journal entries or sale/purchase transactions on file for this item."));

            //Custom list value id must be valid
            this.Add(
                new BusinessRule(
                    ItemValidation.CustomListValueIdIsValid,
                    Severity.Error,
                    PROPERTY_CUSTOM_LIST_VALUE_ID,
                    "Invalid Custom List Value Id and CustomListValue should not have duplicate index"));

            //CustomListValue count can not be exceed 3
            this.Add(
                new BusinessRule(
                    ItemValidation.CustomListValuesMax,
                    Severity.Error,
                    PROPERTY_CUSTOM_LIST_VALUES,
                    "Maximum number of CustomListValues per card is 3."));

            //CustomFieldValue count can not exceed 3
            this.Add(
                new BusinessRule(
                    ItemValidation.CustomFieldValuesMax,
                    Severity.Error,
                    PROPERTY_CUSTOM_FIELD_VALUES,
                    "Maximum number of CustomFieldValues per card is 3."));

            //CustomFieldValue count can not duplicate index
            this.Add(
                new BusinessRule(
                    ItemValidation.CustomFieldValuesNoDuplicateIndex,
                    Severity.Error,
                    PROPERTY_CUSTOM_FIELD_VALUES,
                    "CustomFieldValues should not have duplicate index."));


            //SoldHistory Error Rule - No values for sellUnits or Amount if not for sell
            this.Add(
                new BusinessRule(
                    ItemValidation.ValidateSoldHistory,
                    Severity.Error,
                    PROPERTY_SOLD_UNITS,
                    "Cannot set any value in Sell units or Sell Amount if item is not for sell."));


            //Item Purchase History errors
            //BoughtUnits or Amount must be zero of not for purchase
            this.Add(
                new BusinessRule(
                    ItemValidation.ValidatePurchaseHistory,
                    Severity.Error,
                    PROPERTY_BOUGHT_UNITS,
                    "Cannot set any value in Bought units or Purchase Amount if item is not for purchase."));

            //ItemHistoryLine, duplicates not allowed
            this.Add(
                new BusinessRule(
                    ItemValidation.ValidateDuplicateHistoryLine,
                    Severity.Error,
                    PROPERTY_ITEM_HISTORY_LINE,
                    "Item History selected period already exist"));

            #region ErrorsBlocks
            //Account required
            this.Add(
                new BusinessRule(
                    ItemValidation.ValidateErrorsForBuyAcc,
                    Severity.Error,
                    PROPERTY_BUY_ACCT_ID,
                    "Expense Account or Cost Of Sales Account Required"));

            // Each account rule is keyed to its own account property. An item that is bought, sold
            // and inventoried can report up to three missing-account errors in one pass.
            this.Add(
                new BusinessRule(
                    ItemValidation.ValidateErrorsForSellAcc,
                    Severity.Error,
                    PROPERTY_SELL_ACCT_ID,
                    "Income Account Required"));

            // The asset account error is reported on InventoriedAcctId, matching the IsInventoried
            // flag rather than a property named after the asset account.
            this.Add(
                new BusinessRule(
                    ItemValidation.ValidateErrorsForAssetAcc,
                    Severity.Error,
                    PROPERTY_INVENTORY_ACCT_ID,
                    "Asset Account Required"));
            #endregion

            #region WarningsBlock
            // The warning block repeats the three account properties at Warning severity. A wrong
            // account type is flagged here but, unlike a missing account, does not block the save.
            this.Add(
                new BusinessRule(
                    ItemValidation.ValidateWarningsForBuyAcc,
                    Severity.Warning,
                    PROPERTY_BUY_ACCT_ID,
                    "Inappropriate Account selected for PurchasedItem"));

            // The sell account warning pairs with the Income Account error above on the same
            // SellAcctId property.
            this.Add(
                new BusinessRule(
                    ItemValidation.ValidateWarningsForSellAcc,
                    Severity.Warning,
                    PROPERTY_SELL_ACCT_ID,
                    "Inappropriate Account selected for SoldItem"));

            // The inventory account warning pairs with the Asset Account error above on the same
            // InventoriedAcctId property.
            this.Add(
                new BusinessRule(
                    ItemValidation.ValidateWarningsForAssetAcc,
                    Severity.Warning,
                    PROPERTY_INVENTORY_ACCT_ID,
                    "Inappropriate Account selected for InventoriedItem"));
            #endregion

            //If ItemImage is too big the rule will be failed and
            //Error Code 4513 will be set as a message.
            this.Add(
                new BusinessRule(
                    ItemValidation.ImageMaxLength,
                    Severity.Error,
                    PROPERTY_ITEM_IMAGE,
                    "The item image file size is too big.",
                    RuleType.Standard,
                    ValidationCodes.ItemImageNotValidFileSize));
        }
    }
}
