using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// This class provides validation checks for <see cref="IPaymentSummaryProviderDetails"/> entity properties
    /// </summary>
    internal class PaymentSummaryProviderDetailsValidation
    {
        /// <summary>
        /// Returns a new <see cref="ValidationResult">validation result</see> indicating that a valid State is provided
        /// </summary>
        public static bool ValidationAllowableState(object businessObject, BusinessRuleArgs args)
        {
            var company = (IPaymentSummaryProviderDetails)businessObject;
            // A null or empty state is handed directly to StateIsValid; no separate empty check is
            // made here.
            if (!Utilities.PayrollUtility.StateIsValid(company.State))
            {
                args.Result.Code = ValidationCodes.PaymentSummaryProviderDetailsTheEnteredStateIsNotAllowed;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a new <see cref="ValidationResult">validation result</see> indicating that the entered Postcode is allowed
        /// </summary>
        public static bool ValidationAllowablePostcode(object businessObject, BusinessRuleArgs args)
        {
            var provider = (IPaymentSummaryProviderDetails)businessObject;
            // The postcode is accepted or rejected per state, so the same postcode may fail under
            // another state.
            if (!Utilities.PayrollUtility.PostCodeAllowed(provider.State, provider.Postcode))
            {
                args.Result.Code = ValidationCodes.PaymentSummaryProviderDetailsTheEnteredPostCodeIsNotAllowedPerStateCombination;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns a new <see cref="ValidationResult">validation result</see> indicating that there is a country supplied if it is required
        /// </summary>
        public static bool ValidationCountryRequired(object businessObject, BusinessRuleArgs args)
        {
            var provider = (IPaymentSummaryProviderDetails)businessObject;
            // CountryRequired returns true when a country is needed and absent, which fails the
            // rule.
            if (Utilities.PayrollUtility.CountryRequired(provider.State, provider.Country))
            {
                args.Result.Code = ValidationCodes.PayrollAUSpecifiedCountryIsEmpty;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns a new <see cref="ValidationResult">validation result</see> indicating that the entered country is allowed
        /// </summary>
        public static bool ValidationAllowableCountry(object businessObject, BusinessRuleArgs args)
        {
            var provider = (IPaymentSummaryProviderDetails)businessObject;
            // The state decides which countries are allowed, so this check depends on both fields.
            if (Utilities.PayrollUtility.CountryIsNotValid(provider.State, provider.Country))
            {
                args.Result.Code = ValidationCodes.PaymentSummaryProviderDetailsTheEnteredCountryIsNotAllowed;
                return false;
            }

            return true;
        }
    }
}
