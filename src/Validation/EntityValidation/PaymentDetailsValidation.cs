/*
 * Checks that a payment's PaymentMethodId names a payment method that loads in the current data
 * session, and fails with PaymentMethodIdIsInvalid otherwise.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.API.EntityServices;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    ///<summary>Provides validation methods for the <see cref="PaymentDetails"/> business object.</summary>
    public static class PaymentDetailsValidation
    {
        public static bool PaymentMethodIdIsValid(object businessObject, BusinessRuleArgs args)
        {
            var payment = (IPaymentDetails)businessObject;
            // The object is cast directly to IPaymentDetails, and the method is fetched through
            // the context using the payment method service.
            var paymentMethod = args.Context.GetObjectById<ISAPIPaymentMethodService, VALNEVIK.Huxley.API.Entities.IPaymentMethod>(args.DataSession, payment.PaymentMethodId);
            if (paymentMethod == null)
            {
                args.Result.Code = ValidationCodes.PaymentMethodIdIsInvalid;
                return false;
            }
            return true;
        }
    }
}
