/*
 * Registers two Failure rules for an ISaleQuoteItemLineTemplate: the item-type check and the
 * amount-balance check. They use the template handlers in SaleQuoteItemLineTemplateValidation with
 * the same messages as the non-template item line. No unit of measure or unit count rules are
 * registered.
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
    public class SaleQuoteItemLineTemplateRuleCollection : RuleCollection<ISaleQuoteItemLineTemplate>
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SaleQuoteItemLineTemplateRuleCollection"/> class.
        /// </summary>
        public SaleQuoteItemLineTemplateRuleCollection()
        {
            // This rule is reported on ItemId, and its message requires an item of type sold.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(SaleQuoteItemLineTemplateValidation.ValidationSaleItemType),
                    Severity.Failure,
                    PROPERTY_LINE_ITEM,
                    "The item needs to be of type sold."));
            // As for the non-template item line, Amount must agree with quantity, price and
            // discount, but here the template handler does the comparison.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(SaleQuoteItemLineTemplateValidation.ValidationItemLineTotalBalance),
                    Severity.Failure,
                    PROPERTY_LINE_AMOUNT,
                    "The item total amount does not balance with the quantity, price and discount calculation."));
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

        #endregion
    }
}
