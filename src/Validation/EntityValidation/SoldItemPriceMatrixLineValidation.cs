/*
 * A single rule that rejects a price matrix line when its price level id does not resolve to a
 * price level through the context lookup, setting a not-found code on args.Result.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class SoldItemPriceMatrixLineValidation
    {
        public static bool ValidatePriceLevelId(object businessObject, BusinessRuleArgs args)
        {
            var priceMatrixLine = (ISoldItemPriceMatrixLine)businessObject;

            var priceLevel = args.Context.GetObjectById<VALNEVIK.Huxley.Services.API.EntityServices.ISAPIPriceLevelService, IPriceLevel>(args.DataSession, priceMatrixLine.PriceLevelId);

            if (priceLevel == null)
            {
                args.Result.Code = ValidationCodes.InclusivePriceLevelIdNotFound;
                return false;
            }

            return true;
        }
    }
}
