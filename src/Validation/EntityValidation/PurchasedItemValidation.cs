/*
 * Validates an item's purchasing settings. It checks that a buy tax code is set, exists and is not
 * BAS non-reportable. It also blocks changes to the buying unit, or to items per buying unit, on a
 * saved item that already has purchase transactions. The change rules compare tracked values
 * against current ones and query the item repository through the unit of work's memoizer. Each
 * rule sets a code on args.Result and returns false on failure.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class PurchasedItemValidation
    {
        public static bool ValidateBuyTaxCode(object businessObject, BusinessRuleArgs args)
        {
            var purchX = (IPurchasedItem)businessObject;

            // A missing BuyTaxCodeId and an id with no matching tax code both fail with the same
            // not-found code.
            if (purchX.BuyTaxCodeId.HasValue)
            {
                var taxCode = args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(args.DataSession,
                    purchX.BuyTaxCodeId.Value);

                if (taxCode == null)
                {
                    args.Result.Code = ValidationCodes.PITaxCodeNotFound;
                    return false;
                }

                if (taxCode.CodeType == TaxCodeType.BasNonReportable)
                {
                    args.Result.Code = ValidationCodes.PITaxCodeBasNonReportable;
                    return false;
                }
            }
            else
            {
                args.Result.Code = ValidationCodes.PITaxCodeNotFound;
                return false;
            }

            return true;
        }

        public static bool EditNumItemsBuyUnitHasPurchase(object businessObject, BusinessRuleArgs args)
        {
            //Checking To Avoid Deferred Loading Exception
            var purchaseItem = businessObject as ISAPIPurchasedItem;

            // New items, and objects that are not ISAPIPurchasedItem, pass.
            if (purchaseItem != null && !purchaseItem.IsNew)
            {
                var uow = (IUnitOfWork)args.DataSession;
                var itemRepository =
                (IItemRepository)args.CompanyFile.RepositoryFactory.GetRepository<ISAPIItem>();

                // The value comparison runs first, so the repository queries happen only when the
                // count per buying unit has changed. The change is blocked only for inventoried
                // items that have purchase transactions.
                if (purchaseItem.TrackedNumberItemsPerBuyingUnit != purchaseItem.NumberItemsPerBuyingUnit
                    && uow.Memoizer.GetOrAddResult(itemRepository.IsItemExistIsInventoriedItem, uow, purchaseItem.ItemId)
                    && uow.Memoizer.GetOrAddResult(itemRepository.HasPurchaseTransactionsByItem, uow, purchaseItem.ItemId))
                {
                    args.Result.Code = ValidationCodes.ItemCantEditBuyUnitIfItemUsedInPurchase;
                    return false;
                }
            }

            return true;
        }

        public static bool ValidateBuyUnitMeasure(object businessObject, BusinessRuleArgs args)
        {
            var purchaseItem = businessObject as ISAPIPurchasedItem;

            // Unlike the rule above, a changed buying unit is blocked for any item with purchase
            // transactions, whether inventoried or not. It reports the same code.
            if (purchaseItem != null && !purchaseItem.IsNew
                && purchaseItem.TrackedBuyingUnitOfMeasure != purchaseItem.BuyingUnitOfMeasure)
            {
                var uow = (IUnitOfWork)args.DataSession;
                var itemRepository =
                    (IItemRepository)args.CompanyFile.RepositoryFactory.GetRepository<ISAPIItem>();

                if (uow.Memoizer.GetOrAddResult(itemRepository.HasPurchaseTransactionsByItem, uow, purchaseItem.ItemId))
                {
                    args.Result.Code = ValidationCodes.ItemCantEditBuyUnitIfItemUsedInPurchase;
                    return false;
                }
            }

            return true;
        }
    }
}
