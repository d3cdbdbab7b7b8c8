/*
 * Holds the two rules for every receive-payment line base, one rejecting updates to AccountId and
 * one rejecting updates to Amount, both as errors and both with the constructor's default rule
 * type.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class ReceivePaymentEventLineBaseRuleCollection : RuleCollection<IReceivePaymentEventLineBase>
    {
        /// <summary>
        /// Property names come from ObjectDescriber.GetName over a lambda on the line interface
        /// instead of a string literal; the second type argument names the property's type,
        /// IMutableAmount here and int? for AccountId.
        /// </summary>
        private static readonly string PROPERTY_AMOUNT = ObjectDescriber.GetName<IReceivePaymentEventLineBase, IMutableAmount>(l => l.Amount);
        private static readonly string PROPERTY_ACCOUNTID = ObjectDescriber.GetName<IReceivePaymentEventLineBase, int?>(l => l.AccountId);

        public ReceivePaymentEventLineBaseRuleCollection()
        {
            Add(new BusinessRule(ReceivePaymentEventLineBaseValidation.AccountIdNotUpdatable, Severity.Error, PROPERTY_ACCOUNTID, "AccountIs is not updatable."));
            Add(new BusinessRule(ReceivePaymentEventLineBaseValidation.AmountNotUpdatable, Severity.Error, PROPERTY_AMOUNT, "Amount is not updatable."));
        }
    }
}
