/*
 * Builds the validation rules for an account register entry: the constructor registers six
 * error-level business rules, each pairing a check from AccountRegisterValidation or
 * CommonBusinessRules with the property it reports against and a message. Property names come from
 * lambdas, so they follow the interface members. Four rules guard the regular and 13-period
 * adjustment amounts against edits past the rollover and conversion cut-offs.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// This class represents a rule collection for the <see cref="IAccountRegister"/> business entity.
    /// </summary>
    public class AccountRegisterRuleCollection : RuleCollection<IAccountRegister>
    {
        private static readonly string PROPERTY_ACCOUNTID = ObjectDescriber.GetName<IAccountRegister, int>(r => r.AccountId);
        private static readonly string PROPERTY_YEAR = ObjectDescriber.GetName<IAccountRegister, int>(r => r.Year);
        /// <summary>
        /// The lambda reaches through Register to Adjustment, so the adjustment rules report
        /// against the name GetName yields for that nested path.
        /// </summary>
        private static readonly string PROPERTY_REGISTER_ADJUSTMENT = ObjectDescriber.GetName<IAccountRegister, IMutableAmount>(r => r.Register.Adjustment);
        private static readonly string PROPERTY_REGISTER13PERIOD_ADJUSTMENT = ObjectDescriber.GetName<IAccountRegister, IMutableAmount>(r => r.Register13Period.Adjustment);

        public AccountRegisterRuleCollection()
        {
            Add(
                new BusinessRule(AccountRegisterValidation.AccountIdExists, Severity.Error, PROPERTY_ACCOUNTID, "Account Id must exist", RuleType.None));

            // No minimum is supplied here, so the bound applied to Year is not set in this file.
            Add(
                new BusinessRule(CommonBusinessRules.IntegerMinValue, Severity.Error, PROPERTY_YEAR, "Year is out of range.", RuleType.None));

            // Each cut-off check comes in a pair, one per register, with a shared message, so only
            // the property name tells which adjustment failed.
            Add(
                new BusinessRule(AccountRegisterValidation.AdjustmentAfterRolloverDate,
                    Severity.Error, PROPERTY_REGISTER_ADJUSTMENT, "Adjustment cannot be edited after Financial Year Rollover Date.", RuleType.None));

            Add(
                new BusinessRule(AccountRegisterValidation.Adjustment13PeriodAfterRolloverDate,
                    Severity.Error, PROPERTY_REGISTER13PERIOD_ADJUSTMENT, "Adjustment cannot be edited after Financial Year Rollover Date.", RuleType.None));

            Add(
                new BusinessRule(AccountRegisterValidation.AdjustmentAfterConversionMonth,
                    Severity.Error, PROPERTY_REGISTER_ADJUSTMENT, "Adjustment cannot be edited after Conversion Date.", RuleType.None));

            Add(
                new BusinessRule(AccountRegisterValidation.Adjustment13PeriodAfterConversionMonth,
                    Severity.Error, PROPERTY_REGISTER13PERIOD_ADJUSTMENT, "Adjustment cannot be edited after Conversion Date.", RuleType.None));
        }
    }
}
