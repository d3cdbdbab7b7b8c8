/*
 * Registers three error rules for a sold item price matrix line. Quantity is checked by the double
 * variant of the common minimum-value rule, and PriceForQuantity by the decimal variant.
 * PriceLevelId is checked by a price-matrix validator. The minimum-value rules' messages say
 * negative values are rejected, and the minimum itself is not passed here.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class SoldItemPriceMatrixLineRuleCollection : RuleCollection<ISoldItemPriceMatrixLine>
    {
        /// <summary>
        /// Despite the ITEM_SELLINGDETAILS prefix, these values are the price matrix line's own
        /// property names, and those names are what each rule receives.
        /// </summary>
        private const string PROPERTY_ITEM_SELLINGDETAILS_PRICEQUANTITY = "PriceForQuantity";
        private const string PROPERTY_ITEM_SELLINGDETAILS_QUANTITY = "Quantity";
        private const string PROPERTY_ITEM_SELLINGDETAILS_PRICELEVEL = "PriceLevelId";

        public SoldItemPriceMatrixLineRuleCollection()
        {
            Add(new BusinessRule(CommonBusinessRules.DoubleMinValue, Severity.Error, PROPERTY_ITEM_SELLINGDETAILS_QUANTITY, "Quantity cannot be negative"));
            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Error, PROPERTY_ITEM_SELLINGDETAILS_PRICEQUANTITY, "Quantity price cannot be negative"));
            Add(new BusinessRule(SoldItemPriceMatrixLineValidation.ValidatePriceLevelId, Severity.Error, PROPERTY_ITEM_SELLINGDETAILS_PRICELEVEL, "Invalid Price Level Id"));
        }
    }
}
