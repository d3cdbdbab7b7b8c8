/*
 * Checks that a purchase quote item line's amount balances against its unit count, unit price,
 * discount, inclusive unit price and tax transaction. The arithmetic is delegated to
 * ItemBalanceHelper.IsAmountInBalance, and a mismatch fails with ERR_OFX_BALANCEOUT.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class PurchaseQuoteItemLineValidation
    {
        public static bool ValidationItemLineTotalBalance(object businessObject, BusinessRuleArgs args)
        {
            IPurchaseQuoteItemLine item = ((IPurchaseQuoteItemLine)businessObject);
            // Foreign values are used only when both the foreign amount and the foreign unit
            // amount are set; if only one is set, all three amounts come from the local fields.
            var isDealingInForeignValues = item.AmountForeign.HasValue && item.UnitAmountForeign.HasValue;

            var lineAmountToTest = isDealingInForeignValues
                                       ? item.AmountForeign.GetValueOrDefault()
                                       : item.Amount.Value;
            var lineUnitAmountToTest = isDealingInForeignValues
                                           ? item.UnitAmountForeign.GetValueOrDefault()
                                           : item.UnitAmount.Value;
            var lineUnitAmountInclusiveToTest = isDealingInForeignValues
                                                    ? item.UnitAmountInclusiveForeign
                                                    : item.UnitAmountInclusive;

            // Unit count, discount and tax transaction are passed the same way in both currency
            // cases.
            if (ItemBalanceHelper.IsAmountInBalance(lineAmountToTest,
                                                    item.UnitCount, lineUnitAmountToTest, item.PercentDiscount,
                                                    lineUnitAmountInclusiveToTest,
                                                    item.TaxTransaction))
            {
                return true;
            }

            args.Result.Code = ValidationCodes.ERR_OFX_BALANCEOUT;
            return false;
        }
    }
}
