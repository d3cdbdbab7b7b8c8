/*
 * Checks a sale quote item line. It confirms that its item is sold, and uses a distinct code when
 * the item does not exist at all. It confirms that its amount balances against unit count, unit
 * price, discount, inclusive unit price and tax, using ItemBalanceHelper.
 */
using System.Collections.Generic;
using System.Linq;

using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class SaleQuoteItemLineValidation
    {
        public static bool ValidationSaleItemType(object businessObject, BusinessRuleArgs args)
        {
           
            var saleItemLine = (ISaleQuoteItemLine)businessObject;

            // A line with no item passes without any lookup.
            if (saleItemLine.ItemId != null)
            {
                var uow = (IUnitOfWork)args.DataSession;
                var itemService = args.Context.GetService<ISAPIItemService>();
                var isSoldItem = itemService.IsSoldItem(uow, saleItemLine.ItemId.Value);
                if (isSoldItem)
                {
                    return true;
                }

                // Only reached for a failing item, where an existence lookup picks the code.
                // InvalidItemId means no such item, and ItemCanNotSold means the item exists but
                // is not sold.
                if (!args.Context.ItemExists<ISAPIItemService, IItem>(uow, saleItemLine.ItemId.Value))
                {
                    args.Result.Code = ValidationCodes.InvalidItemId;
                }
                else
                {
                    args.Result.Code = ValidationCodes.ItemCanNotSold;
                }

                return false;
            }
            return true;
        }

        /// <summary>
        /// Validates that the item line is not only balanced but add up from its rates.
        /// </summary>
        public static bool ValidationItemLineTotalBalance(object businessObject, BusinessRuleArgs args)
        {
            // When the user preference includes items on time-billing invoices, the balance check
            // is skipped entirely.
            bool isSellingDetail = args.Context.UserPreferences.IncludeItemsonTimeBillingInvoices;
            if (isSellingDetail) return true;
            
            var saleItemLine = (ISaleQuoteItemLine)businessObject;
            // Foreign amounts are used only when both the amount and the unit amount have foreign
            // values. Otherwise the local amount, unit amount and inclusive unit amount are all
            // used together.
            bool isForeignCurrency = (saleItemLine.AmountForeign.HasValue && saleItemLine.UnitAmountForeign.HasValue);

            decimal currentAmount = isForeignCurrency ? saleItemLine.AmountForeign.GetValueOrDefault() : saleItemLine.Amount.Value;
            decimal unitAmount = isForeignCurrency ? saleItemLine.UnitAmountForeign.GetValueOrDefault() : saleItemLine.UnitAmount.Value;
            
            var unitAmountInclusive = isForeignCurrency ? saleItemLine.UnitAmountInclusiveForeign : saleItemLine.UnitAmountInclusive;

            // The unit count, discount and tax transaction are shared by both currencies. The
            // balance decision itself is made by ItemBalanceHelper.
            bool isBlanced = ItemBalanceHelper.IsAmountInBalance(currentAmount, saleItemLine.UnitCount, unitAmount, saleItemLine.PercentDiscount, unitAmountInclusive, saleItemLine.TaxTransaction);

            if(!isBlanced)
            {
                // The code is set only on failure, and the helper's result is returned unchanged.
                args.Result.Code = ValidationCodes.InvalidTotalAmount;
            }

            return isBlanced;
        }
    }
}
