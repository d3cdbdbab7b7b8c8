/*
 * Rules that stop the account or the amount of a receive-payment line from being changed. The two
 * property names are resolved once from expressions into static fields and then passed to
 * IsPropertyDirty. Each rule checks the line's interface, sale-event line first and then
 * sale-order line. It hands ValidationUtility.PropertyNotUpdatable the typed line, a lambda that
 * reports whether the property is dirty, the arguments and the error code. Lines of any other type
 * pass.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.Validation.Utilities;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;
using System.Linq.Expressions;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class ReceivePaymentEventLineBaseValidation
    {
        /// <summary>
        /// Names are taken from the member expressions when the type initializes, so they follow
        /// the properties if those are renamed.
        /// </summary>
        private static readonly string _accountIdPropertyName = ObjectDescriber.GetName<IReceivePaymentEventLineBase, int?>(l => l.AccountId);
        private static readonly string _amountPropertyName = ObjectDescriber.GetName<IReceivePaymentEventLineBase, IMutableAmount>(l => l.Amount);

        public static bool AccountIdNotUpdatable(object businessObject, BusinessRuleArgs args)
        {
            // If an object implemented both interfaces, this first branch would decide the result.
            if (businessObject is IReceivePaymentToSaleEventLine)
            {
                // The cast to ISAPIReceivePaymentEventLineBase inside the lambda runs only when
                // the lambda is invoked, not when it is created.
                return ValidationUtility.PropertyNotUpdatable((IReceivePaymentToSaleEventLine)businessObject, () => 
                    ((ISAPIReceivePaymentEventLineBase)businessObject).IsPropertyDirty(_accountIdPropertyName), args, ValidationCodes.AccountNotUpdatable);
            }
            
            if (businessObject is IReceivePaymentToSaleOrderLine)
            {
                return ValidationUtility.PropertyNotUpdatable((IReceivePaymentToSaleOrderLine)businessObject, () => 
                    ((ISAPIReceivePaymentEventLineBase)businessObject).IsPropertyDirty(_accountIdPropertyName), args, ValidationCodes.AccountNotUpdatable);
            }

            // A line that is neither a sale-event nor a sale-order payment line is not restricted.
            return true;
        }

        public static bool AmountNotUpdatable(object businessObject, BusinessRuleArgs args)
        {
            if (businessObject is IReceivePaymentToSaleEventLine)
            {
                return ValidationUtility.PropertyNotUpdatable((IReceivePaymentToSaleEventLine)businessObject, () => 
                    ((ISAPIReceivePaymentEventLineBase)businessObject).IsPropertyDirty(_amountPropertyName), args, ValidationCodes.AmountNotUpdatable);
            }

            if (businessObject is IReceivePaymentToSaleOrderLine)
            {
                return ValidationUtility.PropertyNotUpdatable((IReceivePaymentToSaleOrderLine)businessObject, () => 
                    ((ISAPIReceivePaymentEventLineBase)businessObject).IsPropertyDirty(_amountPropertyName), args, ValidationCodes.AmountNotUpdatable);
            }

            return true;
        }
    }
}
