/*
 * Declares the rule collection for IPaymentSummarySession, whose constructor adds no rules.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class PaymentSummarySessionRuleCollection : RuleCollection<IPaymentSummarySession>
    {
        public PaymentSummarySessionRuleCollection()
        {
        }
    }
}
