/*
 * Validates the item on a build-item event line. It returns false with a code when the item id is
 * missing, when no item with that id is found through the item service, or when the item found is
 * not inventoried, so only an existing inventoried item passes.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class InventoryBuildItemEventLineValidation
    {
        public static bool ValidateItemID(object businessObject, BusinessRuleArgs args)
        {
            var buildItemEventLine = (IBuildItemEventLine)businessObject;
            if (buildItemEventLine.ItemId.HasValue)
            {
                // A null result is treated as no item existing with that id in this session.
                var item = args.Context.GetObjectById<ISAPIItemService, IItem>(args.DataSession, buildItemEventLine.ItemId.Value);
                if (item == null)
                {
                    args.Result.Code = ValidationCodes.ErrorInvalidInventoryItem;
                    return false;
                }
                if (!item.IsInventoried)
                {
                    args.Result.Code = ValidationCodes.ValidationErrorInventoryBuildItemEventLineItemIsNotInventoried;
                    return false;
                }
            }
            else
            {
                args.Result.Code = ValidationCodes.ErrorInventoryBuildItemEventLineItemIsNull;
                return false;
            }
            return true;
        }
    }
}
