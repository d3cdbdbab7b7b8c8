/*
 * Registers four Failure rules for an ISaleQuoteItemLine. The item must be a sold type, the line
 * amount must agree with quantity, price and discount, the unit of measure has a length limit, and
 * the unit count has a precision limit. The first two handlers come from
 * SaleQuoteItemLineValidation and the last two from CommonBusinessRules.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Business;
    using VALNEVIK.Huxley.API.Constants;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities.Lines;
    using VALNEVIK.Huxley.API.Repository;
    using VALNEVIK.Huxley.API.Services;
    using VALNEVIK.Huxley.API.Services.Tax;
    using VALNEVIK.Huxley.ValidationFramework;
    using VALNEVIK.Huxley.Services.Validation;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// Entity Validation for SaleQuoteItemLine
    /// </summary>
    public class SaleQuoteItemLineRuleCollection : RuleCollection<ISaleQuoteItemLine>
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SaleQuoteItemLineRuleCollection"/> class.
        /// </summary>
        public SaleQuoteItemLineRuleCollection()
        {
            // This rule is reported on ItemId, so its result points at the chosen item rather than
            // at the amount.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(SaleQuoteItemLineValidation.ValidationSaleItemType),
                    Severity.Failure,
                    PROPERTY_LINE_ITEM,
                    "The item needs to be of type sold."));
            // Per the message, Amount is compared with the figure derived from quantity, price and
            // discount, and a mismatch is reported on Amount.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(SaleQuoteItemLineValidation.ValidationItemLineTotalBalance),
                    Severity.Failure,
                    PROPERTY_LINE_AMOUNT,
                    "The item total amount does not balance with the quantity, price and discount calculation."));
            // The handler, property and message are the same as the first rule in
            // SaleQuoteLineRuleCollection. The 5-character limit is stated only in the message.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.StringMaxLength),
                    Severity.Failure,
                    PROPERTY_UNIT_OF_MEASURE,
                    "UnitOfMeasuer greater than 5 characters."));
            // This uses the nullable variant of the precision check for UnitCount. The message
            // states the limit as 6, and no digit count is passed in this call.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.NullableDecimalPrecision),
                    Severity.Failure,
                    PROPERTY_UNIT_COUNT,
                    "UnitCount precision greater than 6 characters."));
        }

        #endregion

        #region Constants

        /// <summary>
        /// The property_ line_ item
        /// </summary>
        private const string PROPERTY_LINE_ITEM = "ItemId";

        /// <summary>
        /// The property_ line_ amount
        /// </summary>
        private const string PROPERTY_LINE_AMOUNT = "Amount";

        /// <summary>
        /// The property_ unit_ of_ measure
        /// </summary>
        private const string PROPERTY_UNIT_OF_MEASURE = "UnitOfMeasure";

        /// <summary>
        /// The property_ unit_ count
        /// </summary>
        private const string PROPERTY_UNIT_COUNT = "UnitCount";

        #endregion
    }
}
