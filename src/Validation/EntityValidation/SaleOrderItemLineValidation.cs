/*
 * Validates sale order item lines with the same contract as the other rules: true passes, false
 * fails after args.Result.Code is set. The item-type check reports not-sold items differently from
 * items that do not exist. The balance check picks foreign-currency or base figures and passes
 * them to ItemBalanceHelper, unless a user preference turns the check off. The location check
 * applies only to inventoried items in a CheckwritePro company file.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class SaleOrderItemLineValidation
    {
        public static bool ValidationSaleItemType(object businessObject, BusinessRuleArgs args)
        {
            var item = (ISaleOrderItemLine)businessObject;
            if (item.ItemId.HasValue)
            {
                var unitOfWork = (IUnitOfWork)args.DataSession;
                var integrationItemService = args.Context.GetService<ISAPIItemService>();

                // A sold item passes; anything else fails below, and the existence lookup only
                // chooses which failure code is reported.
                if (integrationItemService.IsSoldItem(unitOfWork, item.ItemId.Value))
                {
                    return true;
                }

                // An item that exists but is not sold gets the not-a-sale-item code, while an
                // ItemId with no matching item gets the invalid integration item code.
                if (args.Context.ItemExists<ISAPIItemService, IItem>(unitOfWork, item.ItemId.Value))
                {
                    args.Result.Code = ValidationCodes.InvalidSaleItemTypeIsNotASaleItem;
                }
                else
                {
                    args.Result.Code = ValidationCodes.InvalidIntegrationItem;
                }

                return false;
            }

            return true;
        }

        public static bool ValidationItemLineTotalBalance(object businessObject, BusinessRuleArgs args)
        {
            // With items included on time billing invoices, no line is balance-checked at all,
            // whatever its amounts.
            if (args.Context.UserPreferences.IncludeItemsonTimeBillingInvoices)
            {
                return true;
            }

            var item = (ISaleOrderItemLine)businessObject;
            // Foreign-currency figures are used only when both AmountForeign and UnitAmountForeign
            // have values; if either is missing, all three amounts come from the base fields, so
            // the two currencies are never mixed in one check.
            var useFCAmount = item.AmountForeign.HasValue && item.UnitAmountForeign.HasValue;
            if (ItemBalanceHelper.IsAmountInBalance(
                useFCAmount ? item.AmountForeign.GetValueOrDefault() : item.Amount.Value,
                item.UnitCount,
                useFCAmount ? item.UnitAmountForeign.GetValueOrDefault() : item.UnitAmount.Value,
                item.PercentDiscount,
                useFCAmount ? item.UnitAmountInclusiveForeign : item.UnitAmountInclusive,
                item.TaxTransaction))
            {
                return true;
            }

            args.Result.Code = ValidationCodes.InvalidSaleTransactionItemLineDiscountIsNotEqualToLineTotalTimesCount;
            return false;
        }

        public static bool ValidateLocationId(object businessObject, BusinessRuleArgs args)
        {
            var item = (ISaleOrderItemLine)businessObject;
            if (item.ItemId.HasValue)
            {
                // The check runs only when the company file is an ISAPICompanyFile whose product
                // code is CheckwritePro; other files and lines without an item pass.
                if (args.CompanyFile is ISAPICompanyFile csFile
                    && csFile.ProductProfile.ProductCode == ProductCode.CheckwritePro)
                {
                    var unitOfWork = (IUnitOfWork)args.DataSession;
                    var inventoryItem = (ISAPIItem)args.Context.GetObjectById<IIntItemService, IItem>(unitOfWork, item.ItemId.Value);
                    // If the item is not found, or is not inventoried, no location is needed and
                    // the line passes.
                    if (inventoryItem != null && inventoryItem.IsInventoried)
                    {
                        // An inventoried item needs a LocationId, and that location must exist; a
                        // missing id and an unknown id get different codes.
                        if (item.LocationId.HasValue)
                        {
                            if (!args.Context.ItemExists<IIntLocationService, ILocation>(unitOfWork, item.LocationId.Value))
                            {
                                args.Result.Code = ValidationCodes.InvalidLocationId;
                                return false;
                            }
                        }
                        else
                        {
                            args.Result.Code = ValidationCodes.RequiredLocationId;
                            return false;
                        }
                    }
                }
            }

            return true;
        }
    }
}
