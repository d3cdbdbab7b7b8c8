using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// This class provides validation checks for <see cref="IPaymentSummaryCompanyContactDetails"/> entity properties
    /// </summary>
    internal class PaymentSummaryCompanyContactDetailsValidation
    {
        /// <summary>
        /// Returns a new <see cref="ValidationResult">validation result</see> indicating that the ABN\WPN is a valid ABN or WPN format.
        /// Validation also checks a WPN to ensure no embedded ABN is present within
        /// </summary>
        public static bool ValidationAbn(object businessObject, BusinessRuleArgs args)
        {
            // The same AbnOrWpn value is tested first for WPN shape; anything that does not look
            // like a WPN is validated as an ABN, including values that are neither.
            var super = (IPaymentSummaryCompanyContactDetails)businessObject;
            var valid = true;
            var abnwpn = super.AbnOrWpn;

            // The WPN branch is taken first so a WPN is never rejected by the ABN checksum, and
            // each branch sets its own error code.
            if (Utilities.PayrollUtility.LooksLikeWpn(abnwpn))
            {
                if (!Utilities.PayrollUtility.IsValidWpn(abnwpn))
                {
                    args.Result.Code = ValidationCodes.PaymentSummaryCompanyContactDetailsTheEnteredWithholdingPayersNumberWpnHasFailedChecksumValidation;
                    valid = false;
                }
            }
            else
            {
                if (!Utilities.PayrollUtility.IsValidAbn(abnwpn))
                {
                    args.Result.Code = ValidationCodes.PaymentSummaryCompanyContactDetailsTheEnteredAbnHasFailedChecksumValidation;
                    valid = false;
                }
            }
            return valid;
        }

        /// <summary>
        /// Returns a new <see cref="ValidationResult">validation result</see> indicating that the Phone contains no STD.
        /// </summary>
        public static bool ValidationPhoneStd(object businessObject, BusinessRuleArgs args)
        {
            var contact = (IPaymentSummaryCompanyContactDetails)businessObject;
            // The presence check runs before the length check, so a phone with no area code
            // reports the missing-code error, not the length error.
            if (!Utilities.PayrollUtility.IsValidStd(contact.Phone))
            {
                args.Result.Code = ValidationCodes.PaymentSummaryCompanyContactDetailsTheEnteredPhoneHasNoStdCode;
                return false;
            }

            if (!Utilities.PayrollUtility.IsValidStdLength(contact.Phone))
            {
                args.Result.Code = ValidationCodes.PaymentSummaryCompanyContactDetailsTheEnteredPhoneHasAnIncorrectStdCodeLength;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a new <see cref="ValidationResult">validation result</see> indicating that the Fax contains no STD.
        /// </summary>
        public static bool ValidationFaxStd(object businessObject, BusinessRuleArgs args)
        {
            var contact = (IPaymentSummaryCompanyContactDetails)businessObject;
            if (!Utilities.PayrollUtility.IsValidStd(contact.Fax))
            {
                // The fax checks reuse the phone error codes, so a bad fax is reported with a
                // phone error code.
                args.Result.Code = ValidationCodes.PaymentSummaryCompanyContactDetailsTheEnteredPhoneHasNoStdCode;
                return false;
            }

            if (!Utilities.PayrollUtility.IsValidStdLength(contact.Fax))
            {
                args.Result.Code = ValidationCodes.PaymentSummaryCompanyContactDetailsTheEnteredPhoneHasAnIncorrectStdCodeLength;
                return false;
            }
            return true;
        }
    }
}
