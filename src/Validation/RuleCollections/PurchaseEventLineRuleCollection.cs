/*
 * Registers five error-severity rules for IPurchaseEventLine from CommonBusinessRules. They are a
 * maximum length for UnitOfMeasure, decimal-precision checks for UnitCount, UnitAmount and
 * PercentDiscount, and a minimum-value check for UnitAmount. The same set, under matching property
 * names, is registered for sale lines in SaleEventLineRuleCollection.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class PurchaseEventLineRuleCollection : RuleCollection<IPurchaseEventLine>
    {
        private const string PROPERTY_UNITOFMEASURE = "UnitOfMeasure";
        private const string PROPERTY_UNITCOUNT = "UnitCount";
        private const string PROPERTY_UNITAMOUNT = "UnitAmount";
        /// <summary>
        /// The messages below say DiscountPercent, but errors are keyed by this PercentDiscount
        /// string.
        /// </summary>
        private const string PROPERTY_PERCENTDISCOUNT = "PercentDiscount";

        public PurchaseEventLineRuleCollection()
        {
            Add(new BusinessRule(
                CommonBusinessRules.StringMaxLength,
                Severity.Error, 
                PROPERTY_UNITOFMEASURE, 
                "Maximum of UnitOfMeasure.", 
                Huxley.API.Core.Validation.RuleType.Validation));

            // NullableDecimalPrecision is bound to three properties. No precision limit is passed,
            // so the allowed number of decimal places is not fixed by this registration.
            Add(new BusinessRule(
                CommonBusinessRules.NullableDecimalPrecision,
                Severity.Error, 
                PROPERTY_UNITCOUNT, 
                "UnitCount decimal precision is incorrect.", 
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

            // UnitAmount gets two rules, the precision check above and this minimum, and both
            // report under the same key.
            Add(new BusinessRule(
                CommonBusinessRules.NullableDecimalMinValue,
                Severity.Error, 
                PROPERTY_UNITAMOUNT, 
                "Minimum of UnitAmount", 
                Huxley.API.Core.Validation.RuleType.Validation));
        }
    }
}
