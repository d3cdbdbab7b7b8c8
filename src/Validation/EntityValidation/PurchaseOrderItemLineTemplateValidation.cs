/*
 * Checks that a purchase order item line template's Amount equals its unit count times unit price
 * after the percentage discount.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class PurchaseOrderItemLineTemplateValidation
    {
        public static bool ValidationItemLineTotalBalance(object businessObject, BusinessRuleArgs args)
        {
            var item = (IPurchaseOrderItemLineTemplate)businessObject;
            // A zero unit count skips the check, so any amount passes.
            if (item.UnitCount != 0)
            {
                var hundredPercent = 100M - item.PercentDiscount;
                // For example, 4 units at 5 with a 10 percent discount give 4 * (5 * 0.9) = 18.
                // The comparison is exact, so Amount must be exactly 18.
                var calculatedAmount = (item.UnitCount * (item.UnitAmount.Value * (hundredPercent / 100)));
                if (calculatedAmount != item.Amount.Value)
                {
                    args.Result.Code = ValidationCodes.PurchaseOrderItemLineTemplateAmountNotInBalance;
                    return false;
                }
            }

            return true;
        }
    }
}
