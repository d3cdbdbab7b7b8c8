/*
 * Registers four Failure rules for an ISalePurchase: a required card, a length limit on the card
 * reference, and two category checks. The generic checks come from CommonBusinessRules; only the
 * category-preference check uses SalePurchaseValidation.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Business;
    using VALNEVIK.Huxley.API.Constants;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Repository;
    using VALNEVIK.Huxley.API.Services.Tax;
    using VALNEVIK.Huxley.ValidationFramework;
    using VALNEVIK.Huxley.Services.API.Validation;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// Entity Validation for SalePurchase
    /// </summary>
    public class SalePurchaseRuleCollection : RuleCollection<ISalePurchase>
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SalePurchaseRuleCollection"/> class.
        /// </summary>
        public SalePurchaseRuleCollection()
        {
            // ForeignKeyRequired on CardId reports an absent card. The constant is named
            // PROPERTY_EVENT_CARDID, but its value is CardId, as in the other collections.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.ForeignKeyRequired),
                    Severity.Failure,
                    PROPERTY_EVENT_CARDID,
                    "Card is required."));

            // The message gives 20 as the limit for the supplier invoice reference. As with the
            // other StringMaxLength rules, no length is passed in this call.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.StringMaxLength),
                    Severity.Failure,
                    PROPERTY_REFERENCE_FOR_CARD,
                    "The supplier invoice identifier maximum length is 20."));

            // CategoryId gets two rules: this one for a category that no longer exists, and the
            // next for a category the preference requires.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.CategoryIdExists),
                    Severity.Failure,
                    PROPERTY_CATEGORYID,
                    "Category no longer exists"));

            // SaleOrderRuleCollection registers this same message for its own category-required
            // handler.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(SalePurchaseValidation.ValidateCategoryRequired),
                    Severity.Failure,
                    PROPERTY_CATEGORYID,
                    "Category required since Use Category Preference is checked"));
        }

        #endregion

        #region Constants

        /// <summary>
        /// The property_ event_ cardid
        /// </summary>
        private const string PROPERTY_EVENT_CARDID = "CardId";

        /// <summary>
        /// The property_ reference_for_card
        /// </summary>
        private const string PROPERTY_REFERENCE_FOR_CARD = "ReferenceForCard";

        /// <summary>
        /// The property_ categoryid
        /// </summary>
        private const string PROPERTY_CATEGORYID = "CategoryId";

        #endregion
    }
}
