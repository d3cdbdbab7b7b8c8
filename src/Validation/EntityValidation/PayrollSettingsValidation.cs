/*
 * Business-rule functions for payroll settings. Each takes the object being validated and the rule
 * arguments, and returns true to pass. It returns false after a result code has been set, either
 * here or inside EntityIdExistsValidate. One rule checks the format of the withholding payer
 * number. The others check that referenced records exist by calling EntityIdExistsValidate with
 * the entity type to look up. That helper reads whichever property the rule names, so each rule
 * must be attached to the property that holds an id of the matching entity type.
 */
using System.Text.RegularExpressions;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class PayrollSettingsValidation
    {
        public static bool PayerNumberRegexMatch(object businessObject, BusinessRuleArgs args)
        {
            var settings = (IPayrollSettings) businessObject;

            // A null or empty payer number is not checked and passes.
            if (!string.IsNullOrEmpty(settings.WithholdingPayerNumber))
            {
                // The number must be "00" and three groups of three digits, each preceded by a
                // single space: "00 123 456 789" passes, while "00123456789" or "01 123 456 789"
                // fail; the Regex is built anew on every call.
                var regex = new Regex(@"^00 \d{3} \d{3} \d{3}$");
                var match = regex.Match(settings.WithholdingPayerNumber);

                if (!match.Success)
                {
                    args.Result.Code = ValidationCodes.PayerNumberInvalid;
                    return false;
                }
            }

            return true;
        }

        public static bool ValidateActiveStatePayrollExist(object businessObject, BusinessRuleArgs args)
        {
            var settings = (IPayrollSettings)businessObject;
            // The guard reads ActiveStatePayrollTaxRecordId directly, but the lookup below uses
            // the property named by args.Rule, so the two only agree when the rule is attached to
            // this property.
            if (settings.ActiveStatePayrollTaxRecordId == null)
            {
                return true;
            }

            return EntityValidation.EntityIdExistsValidate<ISAPIStatePayrollTax>(businessObject, args);
        }

        public static bool ValidateDefaultSuperFundExist(object businessObject, BusinessRuleArgs args)
        {
            var settings = (IPayrollSettings)businessObject;
            if (settings.DefaultSuperannuationFundId == null)
            {
                return true;
            }

            // Same pattern as above: a null fund id passes, otherwise the rule's property is
            // looked up as a superannuation fund.
            return EntityValidation.EntityIdExistsValidate<ISAPISuperannuationFund>(businessObject, args);
        }

        public static bool ValidateDefaultSalaryWagesExist(object businessObject, BusinessRuleArgs args)
        {
            // No null guard is needed here, because EntityIdExistsValidate turns a null value into
            // 0 and then passes.
            return EntityValidation.EntityIdExistsValidate<ISAPIWagesPayrollCategory>(businessObject, args);
        }

        /// <summary>
        /// Salary and hourly defaults are both checked against the wages payroll category type.
        /// </summary>
        public static bool ValidateDefaultHourlyWagesExist(object businessObject, BusinessRuleArgs args)
        {
            return EntityValidation.EntityIdExistsValidate<ISAPIWagesPayrollCategory>(businessObject, args);
        }

        /// <summary>
        /// Gross and federal wage defaults are checked against wages group categories, while the
        /// two hourly ones below use hourly group categories.
        /// </summary>
        public static bool ValidateDefaultGrossWagesExist(object businessObject, BusinessRuleArgs args)
        {
            return EntityValidation.EntityIdExistsValidate<ISAPIWagesGroupPayrollCategory>(businessObject, args);
        }

        public static bool ValidateDefaultGrossHourlyExist(object businessObject, BusinessRuleArgs args)
        {
            return EntityValidation.EntityIdExistsValidate<ISAPIHourlyGroupPayrollCategory>(businessObject, args);
        }

        public static bool ValidateDefaultFederalWagesExist(object businessObject, BusinessRuleArgs args)
        {
            return EntityValidation.EntityIdExistsValidate<ISAPIWagesGroupPayrollCategory>(businessObject, args);
        }

        public static bool ValidateDefaultFederalHourlyExist(object businessObject, BusinessRuleArgs args)
        {
            return EntityValidation.EntityIdExistsValidate<ISAPIHourlyGroupPayrollCategory>(businessObject, args);
        }
    }
}
