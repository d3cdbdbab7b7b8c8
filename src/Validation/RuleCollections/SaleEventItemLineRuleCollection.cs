/*
 * Defines the errors for an item line on a sale event: the item must be a sold type, the amount
 * must balance with quantity, price and discount, and the location must allow selling. Total
 * amount, unit of measure and unit count are limited in precision or length. Only the location
 * rule passes RuleType.SaveOnly; the others take the constructor's default.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class SaleEventItemLineRuleCollection : RuleCollection<ISaleEventItemLine>
    {
        private const string PROPERTY_LINE_ITEM = "ItemId";
        private const string PROPERTY_LINE_AMOUNT = "Amount";
        private const string PROPERTY_LINE_LOCATIONID = "LocationId";
        private const string PROPERTY_LINE_TOTALAMOUNT = "TotalAmount";
        private const string PROPERTY_UNIT_OF_MEASURE = "UnitOfMeasure";
        private const string PROPERTY_UNIT_COUNT = "UnitCount";

        public SaleEventItemLineRuleCollection()
        {
            Add(new BusinessRule(SaleEventItemLineValidation.ValidationSaleItemType, Severity.Error, PROPERTY_LINE_ITEM, "The item needs to be of type sold."));
            // The balance check reports against Amount, while the precision check below targets
            // TotalAmount, a separate property.
            Add(new BusinessRule(SaleEventItemLineValidation.ValidationItemLineTotalBalance, Severity.Error,
                PROPERTY_LINE_AMOUNT, "The item total amount does not balance with the quantity, price and discount calculation."));

            Add(new BusinessRule(SaleEventItemLineValidation.ValidationLocationCanSell, Severity.Error, PROPERTY_LINE_LOCATIONID, "Items cannot be sold or shipped from this location.", RuleType.SaveOnly));

            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_LINE_TOTALAMOUNT, "Total amount decimal precision is incorrect."));

            // StringMaxLength and NullableDecimalPrecision are shared rules and no length or
            // precision limit is passed here, so the 5 and 6 in these messages must agree with
            // whatever the shared rules apply.
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_UNIT_OF_MEASURE, "UnitOfMeasuer greater than 5 characters."));
            Add(new BusinessRule(CommonBusinessRules.NullableDecimalPrecision, Severity.Error, PROPERTY_UNIT_COUNT, "UnitCount precision greater than 6 characters."));
        }
    }
}
