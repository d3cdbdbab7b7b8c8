/*
 * Holds the rules for lines shared by pay-bill events, typed against IPayBillEventLineBase. Three
 * property names are read from member-selecting lambdas, and the constructor adds four error rules
 * against them. These cover a length limit on Description, guards that AccountId and Amount are
 * not updated, and a decimal-precision check on Amount.
 */
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class PayBillEventLineBaseRuleCollection : RuleCollection<IPayBillEventLineBase>
    {
        /// <summary>
        /// Static readonly, so each name is computed once when the class is initialised and shared
        /// by every instance; GetName receives the member through a lambda instead of a typed
        /// literal, with the member's type as the second type argument.
        /// </summary>
        private static readonly string PROPERTY_DESCRIPTION = ObjectDescriber.GetName<IPayBillEventLineBase, string>(b => b.Description);
        private static readonly string PROPERTY_ACCOUNT_ID = ObjectDescriber.GetName<IPayBillEventLineBase, int?>(b => b.AccountId);
        private static readonly string PROPERTY_AMOUNT = ObjectDescriber.GetName<IPayBillEventLineBase, IMutableAmount>(b => b.Amount);

        public PayBillEventLineBaseRuleCollection()
        {
            Add(new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.StringMaxLength),
                    Severity.Error,
                    PROPERTY_DESCRIPTION,
                    "Maximum of Description.",
                    RuleType.Default
                ));

            Add(new BusinessRule(
                   new BusinessRuleHandler(PayBillEventLineBaseValidation.AccountIdNotUpdatable),
                   Severity.Error,
                   PROPERTY_ACCOUNT_ID,
                   "AccountId is not updating.",
                   RuleType.Default
                ));

            // Amount carries two rules, this update guard and the precision check below, and both
            // report under the same property name.
            Add(new BusinessRule(
                   new BusinessRuleHandler(PayBillEventLineBaseValidation.AmountNotUpdatable),
                   Severity.Error,
                   PROPERTY_AMOUNT,
                   "Amount is not updating.",
                   RuleType.Default
                ));

            Add(new BusinessRule(
                  new BusinessRuleHandler(CommonBusinessRules.DecimalPrecision),
                  Severity.Error,
                  PROPERTY_AMOUNT,
                  "Amount decimal precision is incorrect.",
                  RuleType.Default
              ));
        }
    }
}
