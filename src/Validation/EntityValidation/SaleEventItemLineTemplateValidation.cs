/*
 * Validates sale-event item line templates. Any item on the line must be one that is sold. The
 * line amount must equal the unit count times the unit amount after the percent discount, rounded
 * to two places away from zero.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class SaleEventItemLineTemplateValidation
    {
        public static bool ValidationSaleItemType(object businessObject, BusinessRuleArgs args)
        {
            var dataSession = (IUnitOfWork)args.DataSession;
            var line = (ISaleEventItemLineTemplate)businessObject;
            if (line.ItemId.HasValue)
            {
                var serviceItemService = args.Context.GetService<ISAPIItemService>();
                if (!serviceItemService.IsSoldItem(dataSession, line.ItemId.Value))
                {
                    args.Result.Code = ValidationCodes.SaleEventItemLineValidationInvalidItemType;
                    return false;
                }
            }

            return true;
        }

        public static bool ValidationItemLineTotalBalance(object businessObject, BusinessRuleArgs args)
        {
            var line = (ISaleEventItemLineTemplate)businessObject;
            // A zero unit count skips the check. Otherwise, 3 units at 19.99 with a 10 percent
            // discount give 53.973, rounded to 53.97, and Amount must match exactly, with no
            // one-cent tolerance or tax-inclusive fallback as in ItemBalanceHelper.
            if (line.UnitCount != 0)
            {
                var percentDiscount = 100 - line.PercentDiscount;
                var amount = decimal.Round(line.UnitCount * line.UnitAmount.Value * (percentDiscount / 100), 2, System.MidpointRounding.AwayFromZero);
                if (amount != line.Amount.Value)
                {
                    args.Result.Code = ValidationCodes.SaleEventItemLineValidationInvalidLineTotalTemplate;
                    return false;
                }
            }

            return true;
        }
    }
}
