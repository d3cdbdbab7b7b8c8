/*
 * Registers four Failure rules for an ISaleOrderTemplate that cover its card and its line
 * collection. The order-specific handlers are the template versions in
 * SaleOrderTemplateValidation. Unlike SaleOrderRuleCollection, it requires a card through
 * ForeignKeyRequired. It registers no identifier, duplicate, tax or credit-limit rules.
 */
using Huxley.Core;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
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

    using VALNEVIK.Huxley.API.Entities;

    using VALNEVIK.Huxley.API.Repository.Finance;

    /// <summary>
    /// Entity Validation for SaleOrderTemplate
    /// </summary>
    public class SaleOrderTemplateRuleCollection : RuleCollection<ISaleOrderTemplate>
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SaleOrderTemplateRuleCollection"/> class.
        /// </summary>
        public SaleOrderTemplateRuleCollection()
        {
            // CardId carries two rules: this one reports an absent card, and the next one checks
            // the card itself.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.ForeignKeyRequired),
                    Severity.Failure,
                    PROPERTY_CARDID,
                    "Card is required."));

            // The message is the same as the sale order's card rule, but the handler is the
            // template variant.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(SaleOrderTemplateValidation.ValidateCard),
                    Severity.Failure,
                    PROPERTY_CARDID,
                    "Customer Credit is on hold or Invalid CardType"));
            // The freight-line check is reported against Lines, like the layout check that
            // follows.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(SaleOrderTemplateValidation.ValidationSingleFreightLine),
                    Severity.Failure,
                    PROPERTY_LINES,
                    "Must be a single freight line."));
            // This message names Sale Order Template, while the sale order collection's message
            // names Sale Order.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(SaleOrderTemplateValidation.ValidationLayoutTypes),
                    Severity.Failure,
                    PROPERTY_LINES,
                    "Cannot Have Different Layout Types on the same Sale Order Template."));
        }

        #endregion

        #region Constants

        /// <summary>
        /// The property_ cardid.
        /// </summary>
        private const string PROPERTY_CARDID = "CardId";

        /// <summary>
        /// The property_ lines.
        /// </summary>
        private const string PROPERTY_LINES = "Lines";

        /// <summary>
        /// This is the same CategoryId value that the sale order collection gives its
        /// category-required rule.
        /// </summary>
        private const string PROPERTY_CATEGORYID = "CategoryId";
        #endregion
    }
}
