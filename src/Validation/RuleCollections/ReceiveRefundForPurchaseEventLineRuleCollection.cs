/*
 * Applies one rule to a receive-refund-for-purchase line: its Amount must pass the shared decimal
 * precision check, failing as an error.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class ReceiveRefundForPurchaseEventLineRuleCollection : RuleCollection<IReceiveRefundForPurchaseEventLine>
    {
        /// <summary>
        /// The Amount name comes from a lambda typed IMutableAmount, matching the line interface's
        /// property.
        /// </summary>
        private static readonly string PROPERTY_AMOUNT = ObjectDescriber.GetName<IReceiveRefundForPurchaseEventLine, IMutableAmount>(e => e.Amount);

        public ReceiveRefundForPurchaseEventLineRuleCollection()
        {
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_AMOUNT, "ReceiveRefundForPurchaseEventLine amount field has incorrect decimal precision."));
        }
    }
}
