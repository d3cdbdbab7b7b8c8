using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework;

using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Shipping method descriptions must be unique, and a description cannot change once a sale or
    /// purchase uses the method.
    /// </summary>
    public static class ShippingMethodValidation
    {
        public static bool ValidateShippingMethodDescriptionIsUnique(object businessObject, BusinessRuleArgs e)
        {
            IShippingMethod shippingMethod = (IShippingMethod)businessObject;

            //make sure we are not creating duplicate shipping method
            // Please note that this check is done at session level, so if the user introduces in the same session two 
            // shipping methods with same name, the check will not be done for the each other.
            // Though after the save this will be validated.
            var existingShippingMethod = e
               .CompanyFile
               .Application
               .CreateService<ISAPIShippingMethodService>(e.CompanyFile)
               .GetShippingMethodByDescription(e.DataSession, shippingMethod.Description);

            // The lookup runs in the current data session; a match with the same Id is the record
            // being saved.
            if (existingShippingMethod != null && existingShippingMethod.Id != shippingMethod.Id)
            {
                e.Result.Code = ValidationCodes.ShippingMethodDescriptionAlreadyUsed;
                return false;
            }
            return true;

        }

        /// <summary>
        /// New records and unchanged descriptions skip the usage query, which only runs when a
        /// stored method is renamed.
        /// </summary>
        public static bool ValidateShippingMethodUsedOnSaleOrPurchase(object businessObject, BusinessRuleArgs e)
        {
            ISAPIShippingMethod shippingMethod = (ISAPIShippingMethod)businessObject;
            ISAPIShippingMethodService shippingMethodService = e.CompanyFile.Application.CreateService<ISAPIShippingMethodService>(e.CompanyFile);

            if (!shippingMethod.IsNew && shippingMethod.Description != shippingMethod.TrackedDescription.Value
                && shippingMethodService.IsShippingMethodUsedOnSaleOrPurchase(e.DataSession, shippingMethod.Id))
            {
                e.Result.Code = ValidationCodes.ShippingMethodDescriptionCannotChange;
                return false;
            }
            return true;

        }

    }
}
