/*
 * Validates sale order item line templates: each method takes the line as an untyped object and
 * either returns true or sets args.Result.Code and returns false. One check asks the integration
 * item service whether the referenced item is sold; the other recomputes the discounted line total
 * and compares it with the stored amount.
 */
using System;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class SaleOrderItemLineTemplateValidation
    {
        public static bool ValidationSaleItemType(object businessObject, BusinessRuleArgs args)
        {
            var unitOfWork = (IUnitOfWork)args.DataSession;
            var item = (ISaleOrderItemLineTemplate)businessObject;
            // Lines without an item pass at once; the item service is only resolved and queried
            // when an ItemId is set.
            if (item.ItemId.HasValue)
            {
                var integrationItemService = args.Context.GetService<ISAPIItemService>();

                if (integrationItemService.IsSoldItem(unitOfWork, item.ItemId.Value))
                {
                    return true;
                }

                args.Result.Code = ValidationCodes.InvalidSaleItemType;
                return false;
            }

            return true;
        }

        public static bool ValidationItemLineTotalBalance(object businessObject, BusinessRuleArgs args)
        {
            var item = (ISaleOrderItemLineTemplate)businessObject;

            // A zero unit count skips the check, so any amount passes; otherwise UnitAmount and
            // Amount must both hold values before .Value is read.
            if (item.UnitCount != 0)
            {
                var discount = 100 - item.PercentDiscount;
                // Example: 3 units at 9.99 with a 10 percent discount give 29.97 × 0.90 = 26.973,
                // rounded to 26.97, which Amount must match exactly; a midpoint such as 0.125
                // rounds up to 0.13.
                if (decimal.Round(item.UnitCount * item.UnitAmount.Value * (discount / 100), 2, MidpointRounding.AwayFromZero)
                != item.Amount.Value)
                {
                    args.Result.Code = ValidationCodes.InvalidVoucherItemLineDiscountIsNotEqualToLineTotalTimesCount;
                    return false;
                }
            }

            return true;
        }
    }
}
