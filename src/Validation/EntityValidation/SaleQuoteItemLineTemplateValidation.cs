/*
 * Checks a sale quote item line template. One rule checks that its item is a sold item. The other
 * checks that its amount equals unit count times unit amount less the percent discount, rounded to
 * two decimal places with midpoints away from zero.
 */
using System;
using System.Linq;

using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class SaleQuoteItemLineTemplateValidation
    {
        public static bool ValidationSaleItemType(object businessObject, BusinessRuleArgs args)
        {
            var uow = (IUnitOfWork)args.DataSession;
            var saleItemLine = (ISaleQuoteItemLineTemplate)businessObject;

            // A template line without an item passes. With an item, the item service decides, and
            // a non-sold item fails with ItemNotSoldItem.
            if (saleItemLine.ItemId != null)
            {
                var isSoldItem = args.Context.GetService<ISAPIItemService>().IsSoldItem(uow, saleItemLine.ItemId.Value);
                if (isSoldItem)
                {
                    return true;
                }
                args.Result.Code = ValidationCodes.ItemNotSoldItem;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validates that the item line is not only balanced but add up from its rates.
        /// </summary>
        public static bool ValidationItemLineTotalBalance(object businessObject, BusinessRuleArgs args)
        {
            var saleItemLine = (ISaleQuoteItemLineTemplate)businessObject;
            // A unit count of zero skips the check, so any amount is accepted.
            if (saleItemLine.UnitCount != 0)
            {
                var percentPayable = (new decimal(100) - saleItemLine.PercentDiscount);
                // Example: 3 units at 10.005 with 10 percent discount give 3 × 10.005 × 0.90 =
                // 27.0135, which rounds to 27.01, and Amount must equal 27.01 exactly. A raw 0.125
                // rounds up to 0.13.
                var totalToMatch = saleItemLine.UnitCount * (saleItemLine.UnitAmount.Value) * (percentPayable / new decimal(100));
                var actualValue = decimal.Round(totalToMatch, 2, MidpointRounding.AwayFromZero);
                if (actualValue != saleItemLine.Amount.Value)
                {
                    args.Result.Code = ValidationCodes.ItemLineIsNotBalacned;
                    return false;
                }
            }
            return true;
        }
    }
}
