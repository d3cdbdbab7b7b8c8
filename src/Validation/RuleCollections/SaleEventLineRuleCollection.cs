/*
 * Registers for ISaleEventLine the same five CommonBusinessRules checks that
 * PurchaseEventLineRuleCollection registers for purchase lines. These are the length of
 * UnitOfMeasure, the decimal precision of UnitCount, UnitAmount and PercentDiscount, and a minimum
 * for UnitAmount. Only the constant names and some messages differ, so keeping the two line types
 * in step means editing both collections.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class SaleEventLineRuleCollection : RuleCollection<ISaleEventLine>
    {
        /// <summary>
        /// The string values match those in the purchase-line collection, so both line types report
        /// errors under the same property keys.
        /// </summary>
        private const string PROPERTY_UNIT_OF_MEASURE = "UnitOfMeasure";
        private const string PROPERTY_UNIT_COUNT = "UnitCount";
        private const string PROPERTY_UNITAMOUNT = "UnitAmount";
        private const string PROPERTY_PERCENTDISCOUNT = "PercentDiscount";

        public SaleEventLineRuleCollection()
        {
            // The 5-character limit appears only in the message; no limit is passed to
            // StringMaxLength here.
            Add(new BusinessRule(
                CommonBusinessRules.StringMaxLength,
                Severity.Error,
                PROPERTY_UNIT_OF_MEASURE, 
                "UnitOfMeasuer greater than 5 characters.", 
                Huxley.API.Core.Validation.RuleType.Validation));

            // Likewise, the 6 in this message is not passed to the precision check, which decides
            // the allowed precision itself.
            Add(new BusinessRule(
                CommonBusinessRules.NullableDecimalPrecision,
                Severity.Error, 
                PROPERTY_UNIT_COUNT, 
                "UnitCount precision greater than 6 characters.",
                Huxley.API.Core.Validation.RuleType.Validation));

            Add(new BusinessRule(
                CommonBusinessRules.NullableDecimalPrecision,
                Severity.Error, 
                PROPERTY_UNITAMOUNT, 
                "UnitAmount decimal precision is incorrect.", 
                Huxley.API.Core.Validation.RuleType.Validation));

            Add(new BusinessRule(
                CommonBusinessRules.NullableDecimalPrecision, 
                Severity.Error, 
                PROPERTY_PERCENTDISCOUNT, 
                "DiscountPercent decimal precision is incorrect.", 
                Huxley.API.Core.Validation.RuleType.Validation));

            Add(new BusinessRule(
                CommonBusinessRules.NullableDecimalMinValue,
                Severity.Error, 
                PROPERTY_UNITAMOUNT,
                "Minimum of UnitAmount", 
                Huxley.API.Core.Validation.RuleType.Validation));
        }
    }
}
