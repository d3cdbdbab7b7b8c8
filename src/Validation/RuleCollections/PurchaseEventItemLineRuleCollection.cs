/*
 * Builds the invariant Error rules for a purchase-event item line. The rules check that the item
 * is purchasable, that the amount balances against quantity, price and discount, and the precision
 * of TotalAmount. They also check the length of UnitOfMeasure and the precision of UnitCount. Only
 * the item-type rule carries a validation code.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.Resources;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.CommonRules;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class PurchaseEventItemLineRuleCollection : RuleCollection<IPurchaseEventItemLine>
    {
        /// <summary>
        /// Each constant names the property a rule result is reported against; a mismatch with the
        /// interface is not caught at compile time.
        /// </summary>
        private const string PROPERTY_ITEM_ID = "ItemId";
        private const string PROPERTY_AMOUNT = "Amount";
        private const string PROPERTY_LINE_TOTALAMOUNT = "TotalAmount";
        private const string PROPERTY_UNIT_OF_MEASURE = "UnitOfMeasure";
        private const string PROPERTY_UNIT_COUNT = "UnitCount";

        public PurchaseEventItemLineRuleCollection()
        {
            Add(new BusinessRule(ItemLineValidation.ValidationPurchaseItemType,
            Severity.Error,
            PROPERTY_ITEM_ID,
            "The item needs to be of type buy or inventoried.",
            RuleType.Invariant,
            ValidationCodes.ItemIsNotPurchasable));

            // The balance check is reported against Amount, while the precision check below
            // targets TotalAmount.
            Add(new BusinessRule(PurchaseEventItemLineValidation.ValidationItemLineTotalBalance,
            Severity.Error,
            PROPERTY_AMOUNT,
            "The item total amount does not balance with the quantity, price and discount calculation.",
            RuleType.Invariant));

            // DecimalPrecision is applied to TotalAmount here, whereas the financial-line
            // collections apply it to Amount.
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision,
            Severity.Error,
            PROPERTY_LINE_TOTALAMOUNT,
            "Total amount decimal precision is incorrect.",
            RuleType.Invariant));

            // The message names a 5-character limit, but no limit value is passed in this call;
            // only the property name and message are given.
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength,
            Severity.Error,
            PROPERTY_UNIT_OF_MEASURE,
            "UnitOfMeasuer greater than 5 characters.",
            RuleType.Invariant));

            // The nullable variant of the precision rule is used for UnitCount, in contrast with
            // DecimalPrecision for TotalAmount above.
            Add(new BusinessRule(CommonBusinessRules.NullableDecimalPrecision,
            Severity.Error,
            PROPERTY_UNIT_COUNT,
            "UnitCount precision greater than 6 characters.",
            RuleType.Invariant));
        }
    }
}
