using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// This class provides validation checks for <see cref="IPaymentSummaryCompanyDetails"/> entity properties
    /// </summary>
    internal class PaymentSummaryCompanyDetailsValidation
    {
        /// <summary>
        /// Returns a new <see cref="ValidationResult">validation result</see> indicating that a valid State is provided
        /// </summary>
        public static bool ValidationAllowableState(object businessObject, BusinessRuleArgs args)
        {
            var company = (IPaymentSummaryCompanyDetails)businessObject;
            // A null or empty state is rejected here before StateIsValid is called, so the helper
            // never receives an empty state from this rule.
            if (string.IsNullOrEmpty(company.State) || !Utilities.PayrollUtility.StateIsValid(company.State))
            {
                args.Result.Code = ValidationCodes.PaymentSummaryCompanyDetailsTheEnteredStateIsNotAllowed;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a new <see cref="ValidationResult">validation result</see> indicating that the entered Postcode is allowed
        /// </summary>
        public static bool ValidationAllowablePostcode(object businessObject, BusinessRuleArgs args)
        {
            var company = (IPaymentSummaryCompanyDetails)businessObject;
            // The postcode is judged together with the state, so a postcode valid for one state
            // can fail for another.
            if (!Utilities.PayrollUtility.PostCodeAllowed(company.State, company.Postcode))
            {
                args.Result.Code = ValidationCodes.PaymentSummaryCompanyDetailsTheEnteredPostCodeIsNotAllowedPerStateCombination;
                return false;
            }

            return true;
        }

      /// <summary>
      /// Returns a new <see cref="ValidationResult">validation result</see> indicating that there is a country supplied if it is required
      /// </summary>
      public static bool ValidationCountryRequired(object businessObject, BusinessRuleArgs args)
      {
         var company = (IPaymentSummaryCompanyDetails)businessObject;
         // CountryRequired returns true when a country is required but missing, which is why a
         // true result fails the rule.
         if (Utilities.PayrollUtility.CountryRequired(company.State, company.Country))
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
            var company = (IPaymentSummaryCompanyDetails)businessObject;
            // CountryIsNotValid is also judged with the state, so the same country can pass or
            // fail depending on the state entered.
            if (Utilities.PayrollUtility.CountryIsNotValid(company.State, company.Country))
            {
                args.Result.Code = ValidationCodes.PaymentSummaryCompanyDetailsTheEnteredCountryIsNotAllowed;
                return false;
            }

            return true;
        }
    }
}
