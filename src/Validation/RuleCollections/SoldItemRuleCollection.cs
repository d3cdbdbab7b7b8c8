/*
 * Builds the set of validation rules applied to an ISoldItem. The constructor registers each rule
 * once through the inherited Add, pairing a check from SoldItemValidation or CommonBusinessRules
 * with a severity, the property name the result is reported against, and a user-facing message.
 * Property names are plain string constants, so they must match the entity's property names
 * exactly. No bounds are passed to the checks from here, so the numbers quoted in the messages are
 * not what the checks receive from this code.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities.Reflection;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class SoldItemRuleCollection : RuleCollection<ISoldItem>
    {
        /// <summary>
        /// These literals are the keys the rules report under, and nothing ties a string to its
        /// member, so renaming a property on ISoldItem does not update them.
        /// </summary>
        private const string PROPERTY_SELL_TAX_CODE = "SellTaxCodeId";
        private const string PROPERTY_CALC_SALES_TAX_ON = "CalcSalesTaxOn";
        private const string PROPERTY_BASE_SELLING_PRICE = "BaseSellingPrice";
        private const string PROPERTY_SELLING_UNIT_OF_MEASURE = "SellingUnitOfMeasure";
        private const string PROPERTY_NUMBER_ITEMS_PER_SELLING_UNIT = "NumberItemsPerSellingUnit";
        private const string PROPERTY_TAX_BASIC_RELATED_PRICE_LEVEL_ID = "TaxBasisRelatedPriceLevelId";
        private const string PROPERTY_ITEM_SELLINGDETAILS_QUANTITY = "Quantity";
        private const string PROPERTY_ITEM_SELLINGDETAILS_PRICELEVEL = "PriceLevelId";

        public SoldItemRuleCollection()
        {
            // Most rules here pass RuleType.IO, but the sell-tax-on rule below uses the
            // constructor form without a rule type.
            Add(new BusinessRule(SoldItemValidation.ValidateSellTaxCode, Severity.Error, PROPERTY_SELL_TAX_CODE, "Sell Tax Code is Required or Invalid", RuleType.IO));
            Add(new BusinessRule(SoldItemValidation.ValidateCalcSaleTaxOn, Severity.Error, PROPERTY_CALC_SALES_TAX_ON, "Sell Tax On is Required"));
            Add(new BusinessRule(SoldItemValidation.ValidateTaxBasisRelatedPriceLevelId, Severity.Error, PROPERTY_TAX_BASIC_RELATED_PRICE_LEVEL_ID, "Invalid Tax Basic Related Price Level Id", RuleType.IO));
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_SELLING_UNIT_OF_MEASURE, "Selling Unit of Measure Max Length 5", RuleType.IO));
            // This is the only Warning in the collection, and the same property also carries the
            // Error-level length rule above, so one value can yield both an error and a warning.
            Add(new BusinessRule(SoldItemValidation.ValidateSellUnitMeasure, Severity.Warning, PROPERTY_SELLING_UNIT_OF_MEASURE, "You have sales for this item that will be affected by this change", RuleType.IO));
            // Five rules stack on NumberItemsPerSellingUnit. Going by their messages, 0.5 fails
            // the minimum of 1, 10000 fails the maximum of 9999, and 2.5 fails precision 0.
            Add(new BusinessRule(CommonBusinessRules.NullableDoubleNotZero, Severity.Error, PROPERTY_NUMBER_ITEMS_PER_SELLING_UNIT, "Items per selling unit may not be zero", RuleType.IO));
            Add(new BusinessRule(CommonBusinessRules.NullableDoubleMinValue, Severity.Error, PROPERTY_NUMBER_ITEMS_PER_SELLING_UNIT, "Items per selling unit minimum value is 1", RuleType.IO));
            Add(new BusinessRule(CommonBusinessRules.NullableDoubleMaxValue, Severity.Error, PROPERTY_NUMBER_ITEMS_PER_SELLING_UNIT, "Items per selling unit maximum value is 9999", RuleType.IO));
            Add(new BusinessRule(CommonBusinessRules.NullableDecimalPrecision, Severity.Error, PROPERTY_NUMBER_ITEMS_PER_SELLING_UNIT, "Precision is 0", RuleType.IO));            
            Add(new BusinessRule(SoldItemValidation.EditNumItemsSellUnitHasSales, Severity.Error, PROPERTY_NUMBER_ITEMS_PER_SELLING_UNIT, "You have sales for this item", RuleType.IO));
            Add(new BusinessRule(CommonBusinessRules.NullableDecimalMinValue, Severity.Error, PROPERTY_BASE_SELLING_PRICE, "Min value is 0", RuleType.IO));
            // This rule is reported under the price-level name, while the next rule is reported
            // under the quantity name.
            Add(new BusinessRule(SoldItemValidation.ValidateSoldItemQuantityForDuplicates, Severity.Error, PROPERTY_ITEM_SELLINGDETAILS_PRICELEVEL, "Maximum Price Level is 6", RuleType.IO));
            Add(new BusinessRule(SoldItemValidation.ValidateMaxQtySetForPriceMatrix, Severity.Error, PROPERTY_ITEM_SELLINGDETAILS_QUANTITY, "Maximum Quantity Set is 5 and default quantity is 0", RuleType.IO));
        }
    }
}
