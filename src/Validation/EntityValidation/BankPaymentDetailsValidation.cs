/*
 * Applies the shared uppercase and regular-expression rules to payment details only when the
 * referenced payment method is a credit card; other methods, and ids that resolve to no method,
 * pass.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    internal static class BankPaymentDetailsValidation
    {
        public static bool UpperCaseRequired(object businessObject, BusinessRuleArgs e)
        {
            PaymentDetailsVO paymentDetails = (PaymentDetailsVO)businessObject;
            // The payment method is looked up by id through the validation context within the
            // current data session.
            var paymentMethod = e.Context.GetObjectById<ISAPIPaymentMethodService,IPaymentMethod >(e.DataSession, paymentDetails.PaymentMethodId);
            if (paymentMethod == null)
            {
                return true;
            }

            // Short-circuit: a method that is not a credit card passes without running the shared
            // rule. A credit card hands the same object and args to CommonBusinessRules, so that
            // rule's result and any code it sets stand as they are.
            return paymentMethod.Type != PaymentType.CreditCard || CommonBusinessRules.UpperCaseRequired(businessObject, e);
        }

        public static bool RegularExpressionMatch(object businessObject, BusinessRuleArgs e)
        {
            PaymentDetailsVO paymentDetails = (PaymentDetailsVO)businessObject;
            var paymentMethod = e.Context.GetObjectById<ISAPIPaymentMethodService, IPaymentMethod>(e.DataSession, paymentDetails.PaymentMethodId);
            if (paymentMethod == null)
            {
                return true;
            }

            return paymentMethod.Type != PaymentType.CreditCard || CommonBusinessRules.RegularExpressionMatch(businessObject, e);
        }
    }
}
