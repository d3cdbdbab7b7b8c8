/*
 * Checks that an inventory adjustment line names an existing inventoried item. A missing ItemId
 * fails with PropertyIsMissing, an Id that loads no item fails with ItemDoesNotExist, and an item
 * that is not inventoried fails with NotInventoriedItem.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.BusinessLayer.Core;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class InventoryAdjustmentEventLineValidation
    {
        public static bool ValidateItemId(object businessObject, BusinessRuleArgs args)
        {
            var adjustmentEventLine = (IInventoryAdjustmentEventLine)businessObject;

            if (adjustmentEventLine.ItemId.HasValue)
            {
                var unitOfWork = (IUnitOfWork)args.DataSession;

                // The nullable ItemId is cast to int only after HasValue has been checked, and the
                // item is loaded through the args context, with the data session passed as a unit
                // of work.
                var inventoryItem = args.Context.GetObjectById<ISAPIItemService, VALNEVIK.Huxley.API.Entities.IItem>(unitOfWork, (int)adjustmentEventLine.ItemId);

                // The line is set on the result before either item check, so both failure codes
                // carry it, and a passing line leaves it set too.
                args.Result.BusinessObject = adjustmentEventLine;

                if (inventoryItem == null)
                {
                    args.Result.Code = ValidationCodes.ItemDoesNotExist;
                    return false;
                }

                if (!inventoryItem.IsInventoried)
                {
                    args.Result.Code = ValidationCodes.NotInventoriedItem;
                    return false;
                }
            }
            else
            {
                // Without an ItemId the item lookup is skipped and the line fails at once; on this
                // path the result's BusinessObject is not set.
                args.Result.Code = ValidationCodes.PropertyIsMissing;
                return false;
            }

            return true;
        }

    }
}
