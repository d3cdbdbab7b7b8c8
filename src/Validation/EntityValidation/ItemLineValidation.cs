/*
 * Rules for lines that carry an item. Both pass a line whose ItemId is null. One requires the item
 * to be marked as purchased by the item service from the context. The other requires the item to
 * exist.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class ItemLineValidation
    {
        public static bool ValidationPurchaseItemType(object businessObject, BusinessRuleArgs args)
        {
            var orderLine = (IItemLine)businessObject;
            if (orderLine.ItemId != null)
            {
                var itemService = args.Context.GetService<ISAPIItemService>();
                // A missing service counts as a failure, and the code comes from the rule's
                // configured ValidationCode rather than a fixed constant, so each rule using this
                // method can report its own code.
                if (itemService == null || !itemService.IsItemPurchased(args.DataSession, orderLine.ItemId.Value))
                {
                    args.Result.Code = args.Rule.ValidationCode;
                    return false;
                }
            }
            return true;
        }

        public static bool ValidateItemId(object businessObject, BusinessRuleArgs args)
        {
            var orderLine = (IItemLine)businessObject;

            // The lookup runs only when an ItemId is set, so a line with no item passes; a set ID
            // that is not found fails with ItemNotFound.
            if ((orderLine.ItemId.HasValue) && 
                (!args.Context.ItemExists<ISAPIItemService, IItem>(args.DataSession, orderLine.ItemId.Value)))
            {
                args.Result.Code = ValidationCodes.ItemNotFound;
                return false;
            }

            return true;
        }
    }
}
