/*
 * Two Amount rules for a refund line against a sale. The refunded amount may not exceed the sale
 * amount, and its decimal precision must be correct; both rules are errors.
 */
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class PayRefundForSaleEventLineRuleCollection : RuleCollection<IPayRefundForSaleEventLine>
    {
        private const string PROPERTY_AMOUNT = "Amount";

        public PayRefundForSaleEventLineRuleCollection()
        {
            // Both rules report against the one literal Amount, so a failure from either appears
            // under the same property.
            Add(new BusinessRule(
                  new BusinessRuleHandler(PayRefundForSaleEventLineValidation.ValidationAmountCantBeGreaterThanSaleAmount),
                  Severity.Error,
                  PROPERTY_AMOUNT,
                 "Amount cannot be greater than sale amount",
                  RuleType.Default));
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
