/*
 * Rules for sold items. Each one casts the business object to a sold item, writes a validation
 * code to args.Result on failure and returns false, otherwise true. They cover the selling tax
 * code, the sales tax basis and its related price level, the shape of the price matrix, and
 * whether the selling unit may change after sales. Limits such as MAX and DEFAULT are read from
 * args.Rule.Parameters. Existence checks run against the current data session through args.Context
 * or args.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.ArgumentConversion;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class SoldItemValidation
    {
        public static bool ValidateSellTaxCode(object businessObject, BusinessRuleArgs args)
        {
            var item = (ISoldItem)businessObject;
            // A missing tax code id and an id that finds nothing both report the same required
            // code.
            if (!item.SellTaxCodeId.HasValue)
            {
                args.Result.Code = ValidationCodes.InclusiveSoldItemSellTaxCodeRequired;
                return false;
            }
            
            var taxCode = args.Context.GetObjectById<VALNEVIK.Huxley.Services.API.EntityServices.ISAPITaxCodeService, ITaxCode>(args.DataSession, item.SellTaxCodeId.Value);

            if (taxCode == null)
            {
                args.Result.Code = ValidationCodes.InclusiveSoldItemSellTaxCodeRequired;
                return false;
            }

            // GST and VAT type codes are rejected here; every other code type passes.
            if (taxCode.CodeType == Huxley.API.Entities.TaxCodeType.GST ||
                taxCode.CodeType == Huxley.API.Entities.TaxCodeType.VAT)
            {
                args.Result.Code = ValidationCodes.InclusiveSoldItemSellTaxCodeInvalidType;
                return false;
            }

            return true;
        }

        public static bool ValidateCalcSaleTaxOn(object businessObject, BusinessRuleArgs args)
        {
            var item = (ISoldItem)businessObject;
            // Enum.IsDefined catches integer values cast into the enum that match none of its
            // named members.
            if (!System.Enum.IsDefined(typeof(CalculateSalesTaxOn), item.CalcSalesTaxOn))
            {
                args.Result.Code = ValidationCodes.InclusiveSoldItemInvalidCalcSaleTaxOn;
                return false;
            }

            return true;
        }

        public static bool ValidateTaxBasisRelatedPriceLevelId(object businessObject, BusinessRuleArgs args)
        {
            var item = (ISoldItem)businessObject;
            // Only the income based on type of customer basis needs a related price level, which
            // must be set and must exist. Any other basis must leave the id empty, so setting one
            // there fails.
            if (item.CalcSalesTaxOn == CalculateSalesTaxOn.IncomeBasedOnTypeOfCustomer)
            {
                if (!item.TaxBasisPriceLevelId.HasValue)
                {
                    args.Result.Code = ValidationCodes.InclusiveSoldItemRelatedPriceLevelIdMustBeSet;
                    return false;
                }
                else if (!args.Context.ItemExists<VALNEVIK.Huxley.Services.API.EntityServices.ISAPIPriceLevelService, IPriceLevel>(args.DataSession, item.TaxBasisPriceLevelId.Value))
                {
                    args.Result.Code = ValidationCodes.InclusiveSoldItemRelatedPriceLevelIdDoesNotExist;
                    return false;
                }
            }
            else if (item.TaxBasisPriceLevelId.HasValue)
            {
                args.Result.Code = ValidationCodes.InclusiveSoldItemCantSetRelatedPriceLevelId;
                return false;
            }

            return true;
        }

        public static bool ValidateSoldItemQuantityForDuplicates(object businessObject, BusinessRuleArgs args)
        {
            var item = (ISoldItem)businessObject;
            int maxDuplicatesAllowed = 0;

            // The limit is read only when the rule has exactly one parameter. With none, with
            // several, or with a value that does not parse, the limit stays 0.
            if (args.Rule.Parameters.Count() == 1)
            {
                int.TryParse(args.Rule.Parameters.ElementAt(0).Value, out maxDuplicatesAllowed);
            }

            // This counts distinct price level ids, not repeats. With a limit of 2, lines for
            // levels A, A and B make two groups and pass; adding level C makes three and fails.
            // With the limit at 0, any non-empty matrix fails.
            if (new System.Collections.Generic.List<ISoldItemPriceMatrixLine>(item.PriceMatrix.ToArray())
                                        .GroupBy(l => l.PriceLevelId)
                                        .Count() > maxDuplicatesAllowed)
            {
                args.Result.Code = ValidationCodes.GreaterThanMaxAllowedDuplicateQuantities;
                return false;
            }
            
            return true;
        }

        public static bool ValidateMaxQtySetForPriceMatrix(object businessObject, BusinessRuleArgs args)
        {
            var item = (ISoldItem)businessObject;
            // An empty price matrix passes without reading any parameters.
            if (item.PriceMatrix.Count > 0)
            {
                int maxPriceLevels = 0;
                int defaultPriceLevel = 0;
                foreach (var parameter in args.Rule.Parameters)
                {
                    // Names match case-insensitively by upper-casing. A parameter that is absent
                    // or does not parse leaves its value at 0.
                    if (parameter.Name.ToUpper().CompareTo("MAX") == 0)
                    {
                        //Parse error is fine as maxPriceLevels is defauled to 0. No impact on validation rule result
                        int.TryParse(parameter.Value, out maxPriceLevels);
                    }

                    if (parameter.Name.ToUpper().CompareTo("DEFAULT") == 0)
                    {
                        //Parse error is fine as defaultPriceLevel is defauled to 0
                        int.TryParse(parameter.Value, out defaultPriceLevel);
                    }
                }

                // Lines are grouped by quantity and sorted ascending, so the first group with a
                // non-negative key holds the smallest non-negative quantity. That quantity must
                // equal DEFAULT. With DEFAULT 0, quantities 0, 5 and 10 pass, while 1, 5 and 10
                // fail, as does a matrix of only negative quantities.
                var grouped =
                    new System.Collections.Generic.List<ISoldItemPriceMatrixLine>(item.PriceMatrix.ToArray()).GroupBy(
                        i => i.Quantity).OrderBy(s => s.Key);


                // Validate default quantity 
                if (!grouped.Any(l => l.Key >= 0) || grouped.Where(l => l.Key >= 0).ElementAt(0).Key != defaultPriceLevel)
                {
                    args.Result.Code = ValidationCodes.PriceMatrixDefaultQtyRuleViolation;
                    return false;
                }

                // The count is of distinct quantities, negative ones included, so two lines
                // sharing quantity 5 use one level.
                if (grouped.Count() > maxPriceLevels)
                {
                    args.Result.Code = ValidationCodes.PriceMatrixTooManyPriceLevels;
                    return false;
                }
            }

            return true;
        }

        public static bool ValidateSellUnitMeasure(object businessObject, BusinessRuleArgs args)
        {
            var soldItem = businessObject as VALNEVIK.Huxley.API.Entities.ISAPISoldItem;
            // Only existing items are checked; a new item, or an object that is not the SAPI sold
            // item type, passes. The unit may still change until a transaction is found for the
            // item id.
            if (soldItem != null && !soldItem.IsNew && soldItem.TrackedSellingUnitOfMeasure != soldItem.SellingUnitOfMeasure)
            {
                if (args.ValidationContextTransactionExists<VALNEVIK.Huxley.Services.API.EntityServices.ISAPIItemService, IItem>(
                    args.DataSession,
                    soldItem.ItemId))
                {
                    args.Result.Code = ValidationCodes.InclusiveSoldItemCantChangeSellUnitAfterSale;
                    return false;
                }
            }

            return true;
        }

        public static bool EditNumItemsSellUnitHasSales(object businessObject, BusinessRuleArgs args)
        {
            var soldItem = businessObject as VALNEVIK.Huxley.API.Entities.ISAPISoldItem;
            if (soldItem != null && !soldItem.IsNew)
            {
                var trackedNumberItemsPerSellingUnit = soldItem.TrackedNumberItemsPerSellingUnit;
                var numberItemsPerSellingUnit = soldItem.NumberItemsPerSellingUnit;
                
                // An unchanged number skips the lookup. A changed one is blocked only when a
                // transaction exists for the item.
                if (trackedNumberItemsPerSellingUnit != numberItemsPerSellingUnit)
                {
                    if (args.ValidationContextTransactionExists<VALNEVIK.Huxley.Services.API.EntityServices.ISAPIItemService, IItem>(
                        args.DataSession,
                        soldItem.ItemId))
                    {
                        args.Result.Code = ValidationCodes.ChangeSellUnitNumber;
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
