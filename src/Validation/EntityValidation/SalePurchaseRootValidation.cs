using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Utilities.Collection;
using VALNEVIK.Huxley.Core.Utilities.Collections;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Utilities;

using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Services.DataAccess.Entities;
using VALNEVIK.Huxley.Services.Entities;
using VALNEVIK.Huxley.Services.Utilities;
using VALNEVIK.Huxley.Services.Validation.Rules;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.Validators;
using VALNEVIK.Huxley.Services.Contracts;
using VALNEVIK.Huxley.Services.Validation.PropertyValidation;
using VALNEVIK.Huxley.Services.DataAccess.API;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Credit term and shipping method checks shared by sale and purchase roots.
    /// </summary>
    public static class SalePurchaseRootValidation
    {
        /// <summary>
        /// Day limits depend on the payment type: 31 for the end-of-month types and 999 for the
        /// rest. The percentage limits are exclusive.
        /// </summary>
        private const int MAX_END_OF_MONTH = 31;
        private const int MAX_DAYS_FOR_OTHER_TERMS_PAYMENT_TYPE = 999;
        private const int MAX_CHARGE_FOR_LATE_PAYMENT = 100;
        private const int MAX_DISCOUNT_FOR_EARLY_PAYMENT = 100;

        /// <summary>
        /// Validates that the shipping method referenced exists
        /// </summary>
        public static bool ValidationShippingMethodExists(object businessObject, BusinessRuleArgs args)
        {
            //Prepare data
            ICompanyFile companyFile = args.CompanyFile;
            ISalePurchaseRoot application = (ISalePurchaseRoot)businessObject;

            //If you input ShippingMethodId into SalePurchaseRoot Application, it will find the same ShippingMethodId in CompanyFile
            if (application.ShippingMethodId.HasValue)
            {
                //Find information in CompanyFile
                var shippingMethod = companyFile.Application.CreateService<IShippingMethodService>(companyFile).GetItemById(application.ShippingMethodId.Value);
                //Check null ShippingMethod, generate error if null
                if (shippingMethod == null)
                {
                    args.Result.Code = ValidationCodes.InvalidShippingMethod;
                    return false;
                }
            }

            // Valid
            return true;
        }

        /// <summary>
        /// Checks that the credit terms discount for early payment value is valid (less than 100)
        /// </summary>
        public static bool ValidateDiscountForEarlyPayment(object businessObject, BusinessRuleArgs args) {
            ITerm term = ((ISalePurchaseRoot)businessObject).CreditTerms;

            // Valid values run from 0 up to but not including 100, so 100 itself fails.
            if(term.DiscountForEarlyPayment < 0 || term.DiscountForEarlyPayment >= MAX_DISCOUNT_FOR_EARLY_PAYMENT) {
                args.Result.Code = ValidationCodes.InvalidCreditTerms;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks that the credit terms charge for late payment value is valid (less than 100)
        /// </summary>
        public static bool ValidateChargeForLatePaymentt(object businessObject, BusinessRuleArgs args)
        {
            ITerm term = ((ISalePurchaseRoot)businessObject).CreditTerms;

            // Same range as the discount check: 0 to 99.99..., so 100 fails.
            if (term.ChargeForLatePayment < 0 || term.ChargeForLatePayment >= MAX_CHARGE_FOR_LATE_PAYMENT) {
                args.Result.Code = ValidationCodes.InvalidCreditTerms;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks that the credit terms number of days for discount matches the range for terms payment type
        /// </summary>
        public static bool ValidateNumberOfDaysForDiscount(object businessObject, BusinessRuleArgs args) {
            ITerm term = ((ISalePurchaseRoot)businessObject).CreditTerms;

            // Both ends are inclusive: for an end-of-month type, 31 passes and 32 fails.
            if (term.NumberOfDaysForDiscount < 0 || term.NumberOfDaysForDiscount > MaxRangeForTermsPaymentType(term.PaymentType)) {
                args.Result.Code = ValidationCodes.InvalidCreditTerms;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks that the credit terms number of days for balance due matches the range for terms payment type
        /// </summary>
        public static bool ValidateNumberOfDaysForBalanceDue(object businessObject, BusinessRuleArgs args) {
            ITerm term = ((ISalePurchaseRoot)businessObject).CreditTerms;

            // Uses the same range as the discount days, based on the payment type.
            if (term.NumberOfDaysForBalanceDue < 0 || term.NumberOfDaysForBalanceDue > MaxRangeForTermsPaymentType(term.PaymentType)) {
                args.Result.Code = ValidationCodes.InvalidCreditTerms;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns maximum expected value for Discount, Balance Due and End Of Month types
        /// </summary>
        private static int MaxRangeForTermsPaymentType(TermsPaymentType type) {
            // Only the two end-of-month types get the 31-day cap.
            if (type == TermsPaymentType.DaysAfterEndOfNextMonth || type == TermsPaymentType.DaysAfterEndOfThisMonth) {
                return MAX_END_OF_MONTH;
            }
            return MAX_DAYS_FOR_OTHER_TERMS_PAYMENT_TYPE;
        }
    }
}
