/*
 * Registers one error rule for settle sale return event lines: a common decimal precision check on
 * Amount, whose allowed precision is set by the common rule rather than here.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class SettleSaleReturnEventLineBaseRuleCollection : RuleCollection<ISettleSaleReturnEventLineBase>
    {
        private const string PROPERTY_AMOUNT = "Amount";

        public SettleSaleReturnEventLineBaseRuleCollection()
        {
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_AMOUNT, "Amount decimal precision is incorrect."));
        }
    }
}
