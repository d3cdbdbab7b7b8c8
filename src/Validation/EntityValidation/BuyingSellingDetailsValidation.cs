/*
 * Validation rules for buying and selling details, each checking that a referenced id resolves to
 * a stored record through args.Context.ItemExists. A shipping method is optional, while the tax
 * code and the freight tax code are both required. Each failed check sets its own error code on
 * args.Result and returns false.
 */
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.Validation.AspectAttributes;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Validation;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class BuyingSellingDetailsValidation
    {
        /// <summary>
        /// ShippingMethodId is optional: a missing value passes, and only a supplied id is looked
        /// up through the shipping method service.
        /// </summary>
        [ApplyToEntity(typeof(BuyingSellingDetails))]
        public static bool ShippingMethodIdIsValid(object businessObject, BusinessRuleArgs args)
        {
            var buyingSellingDetailsModifierEntity = (IBuyingSellingDetails)businessObject;

            if (buyingSellingDetailsModifierEntity.ShippingMethodId.HasValue)
            {
                if (!args.Context.ItemExists<ISAPIShippingMethodService, IShippingMethod>(args.DataSession, buyingSellingDetailsModifierEntity.ShippingMethodId.Value))
                {
                    args.Result.Code = ValidationCodes.Error_2547_InvalidShippingMethodId;
                    return false;
                }
            }
            return true;
        }

        [ApplyToEntity(typeof(BuyingSellingDetails))]
        public static bool TaxCodeIdIsValid(object businessObject, BusinessRuleArgs args)
        {
            var buyingSellingDetailsModifierEntity = (IBuyingSellingDetails)businessObject;

            // An id for which IsNew() holds is rejected with 2543 before any lookup, so the
            // existence query runs only for other ids.
            if (buyingSellingDetailsModifierEntity.TaxCodeId.IsNew())
            {
                args.Result.Code = ValidationCodes.Error_2543_InvalidTaxCodeId;
                return false;
            }

            if (!args.Context.ItemExists<ISAPITaxCodeService, ITaxCode>(args.DataSession,
                buyingSellingDetailsModifierEntity.TaxCodeId))
            {
                args.Result.Code = ValidationCodes.Error_2543_InvalidTaxCodeId;
                return false;
            }

            return true;
        }

        [ApplyToEntity(typeof(BuyingSellingDetails))]
        public static bool FreightTaxCodeIdIsValid(object businessObject, BusinessRuleArgs args)
        {
            var buyingSellingDetailsModifierEntity = (IBuyingSellingDetails)businessObject;

            // Same two-step check as TaxCodeIdIsValid, applied to FreightTaxCodeId and reporting
            // 2613 instead.
            if (buyingSellingDetailsModifierEntity.FreightTaxCodeId.IsNew())
            {
                args.Result.Code = ValidationCodes.Error_2613_InvalidVTaxCodeId;
                return false;
            }

            if (!args.Context.ItemExists<ISAPITaxCodeService, ITaxCode>(args.DataSession,
                buyingSellingDetailsModifierEntity.FreightTaxCodeId))
            {
                args.Result.Code = ValidationCodes.Error_2613_InvalidVTaxCodeId;
                return false;
            }

            return true;
        }
    }
}
