using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// This class provides validation checks for <see cref="IPaymentSummaryProviderContactDetails"/> entity properties
    /// </summary>
    internal class PaymentSummaryProviderContactDetailsValidation
    {        
        /// <summary>
        /// Returns a new <see cref="ValidationResult">validation result</see> indicating that the ABN\WPN is a valid ABN or WPN format.
        /// Validation also checks a WPN to ensure no embedded ABN is present within
        /// </summary>
        public static bool ValidationAbn(object businessObject, BusinessRuleArgs args)
        {
            // Mirrors the company contact ABN rule, with provider-specific error codes.
            var contact = (IPaymentSummaryProviderContactDetails)businessObject;
            var valid = true;
            var abnwpn = contact.AbnOrWpn;

            // A value shaped like a WPN goes through the WPN checksum only; all other values,
            // empty ones included, go to the ABN checksum.
            if (Utilities.PayrollUtility.LooksLikeWpn(abnwpn))
            {
                if (!Utilities.PayrollUtility.IsValidWpn(abnwpn))
                {
                    // Provider codes are used here so the caller can tell provider and company
                    // failures apart.
                    args.Result.Code = ValidationCodes.PaymentSummaryProviderContactDetailsTheEnteredWithholdingPayersNumberWpnHasFailedChecksumValidation;
                    valid = false;
                }
            }
            else
            {
                if (!Utilities.PayrollUtility.IsValidAbn(abnwpn))
                {
                    args.Result.Code = ValidationCodes.PaymentSummaryProviderContactDetailsTheEnteredAbnHasFailedChecksumValidation;
                    valid = false;
                }
            }
            return valid;
        }

        /// <summary>
        /// Returns a new <see cref="ValidationResult">validation result</see> indicating that a valid State is provided
        /// </summary>
        public static bool ValidationAllowableState(object businessObject, BusinessRuleArgs args)
        {
            var contact = (IPaymentSummaryProviderContactDetails)businessObject;
            // Unlike the company details rule, there is no separate empty check; a null or empty
            // state is passed straight to StateIsValid.
            if (!Utilities.PayrollUtility.StateIsValid(contact.State))
            {
                args.Result.Code = ValidationCodes.PaymentSummaryProviderContactDetailsTheEnteredStateIsNotAllowed;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a new <see cref="ValidationResult">validation result</see> indicating that the entered Postcode is allowed
        /// </summary>
        public static bool ValidationAllowablePostcode(object businessObject, BusinessRuleArgs args)
        {
            var contact = (IPaymentSummaryProviderContactDetails)businessObject;
            // The postcode is validated against the state entered, so changing the state can make
            // a saved postcode invalid.
            if (!Utilities.PayrollUtility.PostCodeAllowed(contact.State, contact.PostCode))
            {
                args.Result.Code = ValidationCodes.PaymentSummaryProviderContactDetailsTheEnteredPostCodeIsNotAllowedPerStateCombination;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns a new <see cref="ValidationResult">validation result</see> indicating that there is a country supplied if it is required
        /// </summary>
        public static bool ValidationCountryRequired(object businessObject, BusinessRuleArgs args)
        {
            var contact = (IPaymentSummaryProviderContactDetails)businessObject;
            // A true result means a required country is missing, so it fails the rule.
            if (Utilities.PayrollUtility.CountryRequired(contact.State, contact.Country))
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
            var contact = (IPaymentSummaryProviderContactDetails)businessObject;
            // The country is judged against the state, so both fields take part in this check.
            if (Utilities.PayrollUtility.CountryIsNotValid(contact.State, contact.Country))
            {
                args.Result.Code = ValidationCodes.PaymentSummaryProviderContactDetailsTheEnteredCountryIsNotAllowed;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns a new <see cref="ValidationResult">validation result</see> indicating that the Phone contains no STD.
        /// </summary>
       public static bool ValidationPhoneStd(object businessObject, BusinessRuleArgs args)
       {
           var contact = (IPaymentSummaryProviderContactDetails)businessObject;
           // Presence of an area code is tested before its length, so only one of the two codes is
           // ever reported for one value.
           if (!Utilities.PayrollUtility.IsValidStd(contact.Phone))
           {
               args.Result.Code = ValidationCodes.PaymentSummaryProviderContactDetailsTheEnteredPhoneHasNoStdCode;
               return false;
           }

           if (!Utilities.PayrollUtility.IsValidStdLength(contact.Phone))
           {
               args.Result.Code = ValidationCodes.PaymentSummaryProviderContactDetailsTheEnteredPhoneHasAnIncorrectStdCodeLength;
               return false;
           }

           return true;
       }

        /// <summary>
        /// Returns a new <see cref="ValidationResult">validation result</see> indicating that the Fax contains no STD.
        /// </summary>
       public static bool ValidationFaxStd(object businessObject, BusinessRuleArgs args)
       {
           var contact = (IPaymentSummaryProviderContactDetails)businessObject;
           // The fax checks reuse the provider phone error codes, so a failing fax is reported as
           // a phone error.
           if (!Utilities.PayrollUtility.IsValidStd(contact.Fax))
           {
               args.Result.Code = ValidationCodes.PaymentSummaryProviderContactDetailsTheEnteredPhoneHasNoStdCode;
               return false;
           }

           if (!Utilities.PayrollUtility.IsValidStdLength(contact.Fax))
           {
               args.Result.Code = ValidationCodes.PaymentSummaryProviderContactDetailsTheEnteredPhoneHasAnIncorrectStdCodeLength;
               return false;
           }

           return true;
       }
    }
}
