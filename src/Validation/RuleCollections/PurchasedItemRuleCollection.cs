/*
 * Registers the purchasing-side validation rules for an item. They cover text lengths for the
 * supplier item number and buying unit of measure, a buy tax code check, and lower bounds on
 * restocking level, reorder quantity and standard cost. A group of checks also constrains how many
 * items make up a buying unit. The property names are string constants, so they must equal the
 * IPurchasedItem property names for each message to land on the right field. By their messages,
 * two rules concern existing purchases of the item: an error on items per buying unit and a
 * warning on the unit of measure.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.ValidationFramework;

    public class PurchasedItemRuleCollection : RuleCollection<IPurchasedItem>
    {
        private const string PROPERTY_BUY_TAX_CODE = "BuyTaxCodeId";
        private const string PROPERTY_BUY_UNIT_MEASURE = "BuyingUnitOfMeasure";
        private const string PROPERTY_RESTOCKING_ALERT_LEVEL = "RestockingAlertLevel";
        private const string PROPERTY_DEFAULT_REORDER_QUANTITY = "DefaultReorderQuantity";
        /// <summary>
        /// The constant's name says VENDOR but its value is SupplierItemNumber, and only the value
        /// reaches the rules.
        /// </summary>
        private const string PROPERTY_VENDOR_ITEM_NUMBER = "SupplierItemNumber";
        private const string PROPERTY_STANDARD_COST = "StandardCost";
        private const string PROPERTY_NUMBER_ITEMS_PER_BUYING_UNIT = "NumberItemsPerBuyingUnit";


        public PurchasedItemRuleCollection()
        {
            // The length limits, 30 here and 5 below, appear only in the messages; these calls
            // pass nothing to StringMaxLength.
            this.Add(new BusinessRule(
                handler: CommonBusinessRules.StringMaxLength,
                severity: Severity.Error,
                propertyName: PROPERTY_VENDOR_ITEM_NUMBER,
                messageTemplate: "Supplier Item Number Max Length 30."));

            this.Add(new BusinessRule(
                handler: PurchasedItemValidation.ValidateBuyTaxCode,
                severity: Severity.Error,
                propertyName: PROPERTY_BUY_TAX_CODE,
                messageTemplate: "Buy Tax Code is Required or Invalid"));

            this.Add(new BusinessRule(
                handler: CommonBusinessRules.StringMaxLength,
                severity: Severity.Error,
                propertyName: PROPERTY_BUY_UNIT_MEASURE,
                messageTemplate: "Buying Unit of Measure Max Length 5"));

            // Restocking level and reorder quantity use the nullable double minimum, while
            // StandardCost below uses the decimal minimum.
            this.Add(new BusinessRule(
                handler: CommonBusinessRules.NullableDoubleMinValue,
                severity: Severity.Error,
                propertyName: PROPERTY_RESTOCKING_ALERT_LEVEL,
                messageTemplate: "Restocking Alert Level must be positive"));

            this.Add(new BusinessRule(
                handler: CommonBusinessRules.NullableDoubleMinValue,
                severity: Severity.Error,
                propertyName: PROPERTY_DEFAULT_REORDER_QUANTITY,
                messageTemplate: "Purchased Default Reorder Quantity must be positive"));

            this.Add(new BusinessRule(
                handler: CommonBusinessRules.DecimalMinValue,
                severity: Severity.Error,
                propertyName: PROPERTY_STANDARD_COST,
                messageTemplate: "Minimum Standard Cost is 0.00"
));
            // NumberItemsPerBuyingUnit gets five rules. By the messages: not zero, minimum 1,
            // maximum 9999, precision 0 (whole numbers), and a purchase check. So 12 passes the
            // bounds, while 0, 0.5 and 10000 each fail at least one.
            this.Add(new BusinessRule(
                handler: CommonBusinessRules.NullableDoubleNotZero,
                severity: Severity.Error,
                propertyName: PROPERTY_NUMBER_ITEMS_PER_BUYING_UNIT,
                messageTemplate: "Items per buying unit may not be zero"));

            this.Add(new BusinessRule(
                handler: CommonBusinessRules.NullableDoubleMinValue,
                severity: Severity.Error,
                propertyName: PROPERTY_NUMBER_ITEMS_PER_BUYING_UNIT,
                messageTemplate: "Items per buying unit minimum value is 1"));

            this.Add(new BusinessRule(
                handler: CommonBusinessRules.NullableDoubleMaxValue,
                severity: Severity.Error,
                propertyName: PROPERTY_NUMBER_ITEMS_PER_BUYING_UNIT,
                messageTemplate: "Items per buying unit maximum value is 9999"));

            this.Add(new BusinessRule(
                handler: CommonBusinessRules.NullableDecimalPrecision,
                severity: Severity.Error,
                propertyName: PROPERTY_NUMBER_ITEMS_PER_BUYING_UNIT,
                messageTemplate: "Precision is 0"));

            // Registered with Severity.Error, unlike the unit-of-measure purchase check below,
            // which is a warning.
            this.Add(new BusinessRule(
                handler: PurchasedItemValidation.EditNumItemsBuyUnitHasPurchase,
                severity: Severity.Error,
                propertyName: PROPERTY_NUMBER_ITEMS_PER_BUYING_UNIT,
                messageTemplate: "You have purchases for this item"));

            // A warning without allowSaveToContinue, reported against BuyingUnitOfMeasure, which
            // also carries the length error above.
            this.Add(new BusinessRule(
                handler: PurchasedItemValidation.ValidateBuyUnitMeasure,
                severity: Severity.Warning,
                propertyName: PROPERTY_BUY_UNIT_MEASURE,
                messageTemplate: "You have purchases for this item that will be affected by this change"));
        }
    }
}
