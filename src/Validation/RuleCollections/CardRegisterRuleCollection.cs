/*
 * Registers the rules for ICardRegister. The card id must exist, the year must meet the shared
 * minimum, and the register adjustment is blocked after the rollover and conversion dates.
 */
using System.Linq.Expressions;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ServiceLayer.ValidationRuleSeverityConfiguration;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class CardRegisterRuleCollection : RuleCollection<ICardRegister>
    {
        /// <summary>
        /// Property names come from ObjectDescriber.GetName over lambda expressions rather than
        /// literals. As a result, a rename of CardId, Year or Register.Adjustment is carried by the
        /// compiler into these keys.
        /// </summary>
        private static readonly string PROPERTY_ACCOUNTID = ObjectDescriber.GetName<ICardRegister, int>(r => r.CardId);
        private static readonly string PROPERTY_YEAR = ObjectDescriber.GetName<ICardRegister, int>(r => r.Year);
        private static readonly string PROPERTY_REGISTER_ADJUSTMENT = ObjectDescriber.GetName<ICardRegister, IMutableAmount>(r => r.Register.Adjustment);

        public CardRegisterRuleCollection()
        {
            Add(new BusinessRule(CardRegisterValidation.CardIdExists, Severity.Error, PROPERTY_ACCOUNTID, "Card Id must exist"));
            Add(new BusinessRule(CommonBusinessRules.IntegerMinValue, Severity.Error, PROPERTY_YEAR, "Year is out of range."));
            // Both date rules share the adjustment key, so an edit blocked for either reason is
            // reported against the same property.
            Add(new BusinessRule(CardRegisterValidation.AdjustmentAfterRolloverDate, Severity.Error, PROPERTY_REGISTER_ADJUSTMENT, "Adjustment cannot be edited after Financial Year Rollover Date."));
            Add(new BusinessRule(CardRegisterValidation.AdjustmentAfterConversionMonth, Severity.Error, PROPERTY_REGISTER_ADJUSTMENT, "Adjustment cannot be edited after Conversion Date."));
        }
    }
}
