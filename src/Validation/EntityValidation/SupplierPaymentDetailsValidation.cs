/*
 * Holds one supplier payment details rule tying email remittance to the presence of an email
 * address.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class SupplierPaymentDetailsValidation
    {
        /// <summary>
        /// Email and EmailAndPrint remittance both need an address: a null or empty Email then
        /// fails with SupplierEFTRemittanceRequiresEmail, while other remittance methods pass
        /// without one.
        /// </summary>
        public static bool HasRemittanceEmail(object businessObject, BusinessRuleArgs args)
        {
            var supplierPaymentDetails = (ISupplierPaymentDetails)businessObject;
            if ((supplierPaymentDetails.RemittanceMethod == DocumentAction.Email ||
                supplierPaymentDetails.RemittanceMethod == DocumentAction.EmailAndPrint) &&
                string.IsNullOrEmpty(supplierPaymentDetails.Email))
            {
                args.Result.Code = ValidationCodes.SupplierEFTRemittanceRequiresEmail;
                return false;
            }

            return true;
        }
    }
}
