/*
 * Checks that a purchase quote item line template's amount equals unit count times unit amount
 * less its percentage discount, rounded to two decimals away from zero.
 */
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class PurchaseQuoteItemLineTemplateValidation
    {
        public static bool ValidationItemLineTotalBalance(object businessObject, BusinessRuleArgs args)
        {
            IPurchaseQuoteItemLineTemplate item = ((IPurchaseQuoteItemLineTemplate)businessObject);
            // A zero unit count skips the check, so any amount passes.
            if (item.UnitCount != (decimal)0.0)
            {
                decimal hundredPercent = 100;
                decimal discountAmount = hundredPercent - item.PercentDiscount;

                // The amount must equal count times unit price less the discount percentage, rounded
                // to two decimals. For example, 3 × 10 at 10% discount gives 27.
                decimal expectedLine = System.Math.Round((item.UnitCount *
                                        item.UnitAmount.Value * (discountAmount / hundredPercent)), 2, System.MidpointRounding.AwayFromZero);
                // The match is exact: an expected 27 against a stored 27.01 fails.
                if (expectedLine != item.Amount.Value)
                {
                    args.Result.Code = ValidationCodes.ERR_LINE_TOTAL_OUT_OF_BALANCE;
                    return false;
                }
            }

            return true;
        }

    }
}
