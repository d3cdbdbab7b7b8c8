/*
 * Defines the validation rules for a general accounting event line. There is one rule: Amount must
 * pass the DecimalNotZero check, a failure is an error, and it is marked to stop validation.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class GeneralAccountingEventLineRuleCollection : RuleCollection<IGeneralAccountingEventLine>
    {
        /// <summary>
        /// The name of the property that the rule checks.
        /// </summary>
        private const string PROPERTY_LINE_AMOUNT = "Amount";

        public GeneralAccountingEventLineRuleCollection()
        {
                Add(new BusinessRule(
                    CommonBusinessRules.DecimalNotZero,
                    Severity.Error,
                    PROPERTY_LINE_AMOUNT,
                    "Valid Amount Required Rule",
                    RuleType.RuleBreakStopsValidation));
            
        }
    }
}
