/*
 * Validates sale-event item lines: the item must be a sold item, the location must allow selling,
 * and the line total must balance. The location check caches each location's answer in
 * args.Context, so later lines with the same location can reuse it instead of querying the
 * repository again. The balance check defers to ItemBalanceHelper, using either the foreign or the
 * local amounts.
 */
using System;
using Huxley.Services.API.Core;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.OrderQuotes;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;
using SAPIAccount = VALNEVIK.Huxley.Services.API.Entities.ISAPIAccount;
using SAPICard = VALNEVIK.Huxley.Services.API.Entities.ISAPICard;
using SAPIItem = VALNEVIK.Huxley.Services.API.Entities.ISAPIItem;
using SAPILocation = VALNEVIK.Huxley.Services.API.Entities.ISAPILocation;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class SaleEventItemLineValidation
    {
        /// <summary>
        /// Prefix for the per-location cache keys; location 42 gives the key SellLocation_$$_42.
        /// </summary>
        static string SELL_LOCATION_CACHE_KEY = "SellLocation_$$";
        public static bool ValidationSaleItemType(object businessObject, BusinessRuleArgs args)
        {
            var dataSession = (IUnitOfWork)args.DataSession;
            var line = (ISaleEventItemLine)businessObject;
            if (line.ItemId.HasValue)
            {
                var serviceItemService = args.Context.GetService<ISAPIItemService>();
                // An item that is not sold fails only if it exists; an id that names no item
                // passes this rule.
                if (!serviceItemService.IsSoldItem(dataSession, line.ItemId.Value))
                {
                    if (args.Context.ItemExists<ISAPIItemService, IItem>(dataSession, line.ItemId.Value))
                    {
                        args.Result.Code = ValidationCodes.SaleEventItemLineValidationInvalidItemById;
                        return false;
                    }
                }
            }

            return true;
        }

        public static bool ValidationLocationCanSell(object businessObject, BusinessRuleArgs args)
        {
            var line = (ISaleEventItemLine)businessObject;

            if (line.LocationId.HasValue)
            {
                bool? sellLocation = null;
                var key = String.Format("{0}_{1}", SELL_LOCATION_CACHE_KEY, line.LocationId.Value);
                object cachedObject;
                // On a cache miss, the repository answer is stored even when it is null. A cached
                // or fresh null passes, and only an explicit false fails.
                if (!args.Context.TryGetFromCache(key, out cachedObject))
                {
                    var companyFile = (ISAPICompanyFile)args.CompanyFile;
                    var dataSession = (IUnitOfWork)args.DataSession;
                    var locationRepository = companyFile.RepositoryFactory.GetRepository<ISAPILocation>() as ILocationRepository;
                    sellLocation = locationRepository.IsSellLocation(dataSession, line.LocationId.Value);
                    args.Context.SaveInCache(key, sellLocation);
                }
                else
                {
                    sellLocation = (bool?)cachedObject;
                }

                if (sellLocation.HasValue && !sellLocation.Value)
                {
                    args.Result.Code = ValidationCodes.SaleEventItemLineValidationInvalidLocationById;
                    return false;
                }
            }

            return true;
        }

        public static bool ValidationItemLineTotalBalance(object businessObject, BusinessRuleArgs args)
        {
            // When the IncludeItemsonTimeBillingInvoices preference is on, the balance is not
            // checked at all.
            if (args.Context.UserPreferences.IncludeItemsonTimeBillingInvoices)
            {
                return true;
            }
            var line = (ISaleEventItemLine)businessObject;
            // Foreign amounts are used only when both AmountForeign and UnitAmountForeign have
            // values; otherwise the local Amount and UnitAmount are read with .Value.
            var isForeignCurrency = line.AmountForeign.HasValue && line.UnitAmountForeign.HasValue;
            // ItemBalanceHelper passes in four cases: a zero unit count, an exact match after
            // rounding away from zero, a one-cent difference when a discount is set, or a match
            // against the inclusive unit price after adding the tax amount to the total. For
            // example, 3 units at 10.00 with 10 percent off give 27.00, so a total of 27.01
            // passes.
            if (ItemBalanceHelper.IsAmountInBalance((isForeignCurrency) ? line.AmountForeign.GetValueOrDefault() : line.Amount.Value,
                line.UnitCount,
                (isForeignCurrency) ? line.UnitAmountForeign.GetValueOrDefault() : line.UnitAmount.Value,
                line.PercentDiscount,
                (isForeignCurrency) ? line.UnitAmountInclusiveForeign : line.UnitAmountInclusive,
                line.TaxTransaction))
            {
                return true;
            }

            args.Result.Code = ValidationCodes.SaleEventItemLineValidationInvalidLineTotal;
            return false;
        }
    }
}
