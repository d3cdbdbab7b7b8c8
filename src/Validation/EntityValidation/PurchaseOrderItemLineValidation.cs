/*
 * Validates purchase order item lines against repository data in two ways. One rule checks that
 * the line amount balances with its quantity, price, discount and tax. The other checks that
 * inventoried items carry an existing location. Both read the company file's repositories through
 * the unit of work in args.DataSession and apply only to lines that have an item. Each sets a code
 * on args.Result and returns false on failure.
 */
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class PurchaseOrderItemLineValidation
    {
        public static bool ValidationItemLineTotalBalance(object businessObject, BusinessRuleArgs args)
        {
            var passedItem = (IPurchaseOrderItemLine)businessObject;

            // Lines without an item pass.
            if (!passedItem.ItemId.HasValue)
                {
                    return true;
                }

            var fileX = args.CompanyFile as ISAPICompanyFile;
            var uow = (BusinessLayer.Core.IUnitOfWork)args.DataSession;
            var receiveItem =
                (BusinessLayer.API.Repositories.IReceiveItemEventRepository)fileX.RepositoryFactory.GetRepository<
                    ISAPIReceiveItemEvent>();
            var itemRepository =
                    (BusinessLayer.API.Repositories.IItemRepository)fileX.RepositoryFactory.GetRepository<
                        ISAPIItem>();
            // This is the unit count received through receive-item events for this line's Id. When
            // there is none, the line's own UnitCount is used instead.
            var totalReceived = receiveItem.GetReceiveItemEventLineUnitCount(uow, passedItem.Id);
            var totalUnitCount = totalReceived.HasValue ? totalReceived.Value : passedItem.UnitCount;

            // A zero quantity skips the balance check.
            if (totalUnitCount != 0)
            {
                    // Only inventoried items are checked; others pass.
                    if (!itemRepository.IsItemExistIsInventoriedItem(uow, passedItem.ItemId.Value))
                    {
                        return true;
                    }

                    // Foreign-currency values are used only when both AmountForeign and
                    // UnitAmountForeign have values. Otherwise the local Amount, UnitAmount and
                    // UnitAmountInclusive are used.
                    var foreign = passedItem.AmountForeign.HasValue && passedItem.UnitAmountForeign.HasValue;
                    var amount = foreign
                        ? passedItem.AmountForeign.GetValueOrDefault()
                        : passedItem.Amount.Value;
                    var unitAmount = foreign
                        ? passedItem.UnitAmountForeign.GetValueOrDefault()
                        : passedItem.UnitAmount.Value;
                    var unitAmountInclusive = foreign ? passedItem.UnitAmountInclusiveForeign : passedItem.UnitAmountInclusive;

                    // The quantity passed here is the received count when one exists, so it can
                    // differ from the line's UnitCount.
                    if (!ItemBalanceHelper.IsAmountInBalance(amount,
                        totalUnitCount,
                        unitAmount,
                        passedItem.PercentDiscount,
                        unitAmountInclusive,
                        passedItem.TaxTransaction))
                {
                    args.Result.Code = ValidationCodes.ItemLineAmountNotInBalance;
                    return false;
                }
            }

            return true;
        }

        public static bool ValidateLocationId(object businessObject, BusinessRuleArgs args)
        {
            var passedItem = (IPurchaseOrderItemLine)businessObject;

            if (passedItem.ItemId.HasValue)
            {

                var fileX = args.CompanyFile as ISAPICompanyFile;
                var uow = (BusinessLayer.Core.IUnitOfWork)args.DataSession;
                var isInventotriedItem = ((IItemRepository)fileX.RepositoryFactory.GetRepository<ISAPIItem>())
                    .IsItemExistIsInventoriedItem(uow,
                        passedItem.ItemId.Value);

                // Location rules apply only to inventoried items, and only when the company file's
                // product code equals the one compared here.
                if (isInventotriedItem
                    && fileX.ProductProfile.ProductCode == Huxley.API.Configuration.ProductCode.AccountRight)
                {
                    // A LocationId that is set must refer to an existing location. A missing
                    // LocationId fails with its own mandatory code.
                    if (passedItem.LocationId.HasValue)
                    {
                        if (
                            !args.Context.ItemExists<ISAPILocationService, ILocation>(
                                uow,
                                passedItem.LocationId.Value))
                        {
                            args.Result.Code = ValidationCodes.LocationValidInBill;
                            return false;
                        }
                    }
                    else
                    {
                        args.Result.Code = ValidationCodes.LocationMandatoryInBill;
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
