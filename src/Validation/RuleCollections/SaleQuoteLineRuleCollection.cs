/*
 * Registers five Failure rules for an ISaleQuoteLine, all from CommonBusinessRules. One is a
 * length limit on UnitOfMeasure; the others check the numeric fields UnitCount, UnitAmount and
 * PercentDiscount. The numeric checks use the nullable handlers, NullableDecimalPrecision and
 * NullableDecimalMinValue. No limit value is passed in any call; where a limit appears at all, it
 * is only in the message.
 */
using Huxley.Core.Entities.Extensions;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using Huxley.Core;

    using VALNEVIK.Huxley.API.Business;
    using VALNEVIK.Huxley.API.Constants;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities.Lines;
    using VALNEVIK.Huxley.API.Repository;
    using VALNEVIK.Huxley.API.Services;
    using VALNEVIK.Huxley.API.Services.Currency;
    using VALNEVIK.Huxley.API.Services.Tax;
    using VALNEVIK.Huxley.ValidationFramework;
    using VALNEVIK.Huxley.Services.Validation;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// Entity Validation for SaleQuoteLine
    /// </summary>
    public class SaleQuoteLineRuleCollection : RuleCollection<ISaleQuoteLine>
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SaleQuoteLineRuleCollection"/> class.
        /// </summary>
        public SaleQuoteLineRuleCollection()
        {
            // The handler, property and message are the same as the unit of measure rule in
            // SaleQuoteItemLineRuleCollection.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.StringMaxLength),
                    Severity.Failure,
                    PROPERTY_UNIT_OF_MEASURE,
                    "UnitOfMeasuer greater than 5 characters."));
            // This rule also matches the unit count rule in the item line collection, with 6
            // stated in the message.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.NullableDecimalPrecision),
                    Severity.Failure,
                    PROPERTY_UNIT_COUNT,
                    "UnitCount precision greater than 6 characters."));

            // UnitAmount has two rules: this precision check and the minimum-value check at the
            // end of the list.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.NullableDecimalPrecision),
                    Severity.Failure,
                    PROPERTY_UNITAMOUNT,
                    "UnitAmount decimal precision is incorrect."));
            
            // PercentDiscount goes through the same nullable precision handler as UnitCount and
            // UnitAmount.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.NullableDecimalPrecision),
                    Severity.Failure,
                    PROPERTY_PERCENTDISCOUNT,
                    "DiscountPercent decimal precision is incorrect."));

            // This is the second rule on UnitAmount. The minimum is given neither in this call nor
            // in the message.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.NullableDecimalMinValue),
                    Severity.Failure,
                    PROPERTY_UNITAMOUNT,
                    "Minimum of UnitAmount"));
        }

        #endregion

        #region Constants

        /// <summary>
        /// The property_ unit_ of_ measure
        /// </summary>
        private const string PROPERTY_UNIT_OF_MEASURE = "UnitOfMeasure";

        /// <summary>
        /// The property_ unit_ count
        /// </summary>
        private const string PROPERTY_UNIT_COUNT = "UnitCount";

        /// <summary>
        /// The property_ unit amount
        /// </summary>
        private const string PROPERTY_UNITAMOUNT = "UnitAmount";

        /// <summary>
        /// The property_ discount percent
        /// </summary>
        private const string PROPERTY_PERCENTDISCOUNT = "PercentDiscount";

        #endregion
    }
}
