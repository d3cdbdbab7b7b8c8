/*
 * Builds the set of business rules for an ISaleOrder. The constructor registers thirteen rules
 * through Add, and each rule pairs a handler delegate with a severity, the property its result is
 * reported against, and a message. Generic string and pattern checks come from
 * CommonBusinessRules, order-specific checks from SaleOrderValidation, and the foreign-currency
 * tax check from BusinessEventBaseValidation. The private constants at the end supply the property
 * names; their string values, not the constant names, are what each rule receives. No rule is
 * evaluated in this class.
 */
using Huxley.Core;
using Huxley.Core.Entities.Extensions;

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
    /// Entity Validation for SaleOrder
    /// </summary>
    public class SaleOrderRuleCollection : RuleCollection<ISaleOrder>
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SaleOrderRuleCollection"/> class.
        /// </summary>
        public SaleOrderRuleCollection()
        {
            // StringMaxLength is given no length in this call, so the 8 appears here only in the
            // message. Changing the allowed length means changing this text as well.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.StringMaxLength),
                    Severity.Failure,
                    PROPERTY_EVENTID,
                    "Sale Order Identifier maximum length is 8"));
            // Leading and trailing spaces are separate rules on EventId, so each side is reported
            // with its own message.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.StringNoLeadingSpaces),
                    Severity.Failure,
                    PROPERTY_EVENTID,
                    "EventID cannot contain leading spaces."));
            // This is the trailing-space counterpart of the rule above, and it is also a Failure
            // on EventId.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(CommonBusinessRules.StringNoTrailingSpaces),
                    Severity.Failure,
                    PROPERTY_EVENTID,
                    "EventID cannot contain trailing spaces."));

            // A duplicate invoice number is only a Warning, while the format checks on the same
            // EventId property above are Failures.
            this.Add(
                new BusinessRule(
                                    new BusinessRuleHandler(SaleOrderValidation.ValidationDuplicateOrderInvoice),
                Severity.Warning,
                                    PROPERTY_EVENTID,
                                    "Duplicate Invoice #."));

            // Duplicate customer PO numbers are reported against ReferenceForCard at Warning
            // severity. SalePurchaseRuleCollection limits the length of this same property.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(SaleOrderValidation.ValidationDuplicateCustomerPO),
                    Severity.Warning,
                    PROPERTY_REFERENCE_FOR_CARD,
                    "Duplicate Customer PO number warning"));

            // The LCT check is a Warning attached to TaxCodeId, although its message speaks of the
            // whole transaction.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(SaleOrderValidation.ValidationOnlyOneLCTAllowed),
                    Severity.Warning,
                    PROPERTY_TAXCODEID,
                    "Only One LCT Sale per Transaction allowed."));

            // This single Failure rule covers both conditions named in its message, credit on hold
            // and an invalid card type, so the message does not say which one applied.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(SaleOrderValidation.ValidateCard),
                    Severity.Failure,
                    PROPERTY_CARDID,
                    "Customer Credit is on hold or Invalid CardType"));

            // SaleOrderLines collectiond validation.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(SaleOrderValidation.ValidationSingleFreightLine),
                    Severity.Failure,
                    PROPERTY_LINES,
                    "Must be a single freight line."));
            // This is the second of the three rules reported against Lines. Per its message, a mix
            // of layout types on one order is a Failure.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(SaleOrderValidation.ValidationLayoutTypes),
                    Severity.Failure,
                    PROPERTY_LINES,
                    "Cannot Have Different Layout Types on the same Sale Order."));
            // The category requirement depends on the Use Category Preference setting named in the
            // message. SalePurchaseRuleCollection registers the same message for its own handler
            // in SalePurchaseValidation.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(SaleOrderValidation.ValidateCategoryRequired),
                    Severity.Failure,
                    PROPERTY_CATEGORYID,
                    "Category required since Use Category Preference is checked"));

            // RegularExpressionMatch is given no pattern in this call. This rule is a Warning on
            // EventId, the fifth rule on that property, and its message is about characters used
            // as wildcards in reporting.
            this.Add(new BusinessRule(
                new BusinessRuleHandler(CommonBusinessRules.RegularExpressionMatch),
                Severity.Warning,
                PROPERTY_EVENTID,
                "Since the characters '*' and' are used as wildcards when reporting, you shouldn't use them in your sale number."));

            // Exceeding the credit limit is a Warning, not a Failure. This is the only rule
            // reported against PROPERTY_AMOUNT.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(SaleOrderValidation.ValidationCreditLimit),
                    Severity.Warning,
                    PROPERTY_AMOUNT,
                    "Exceeds Credit Limit."));

            // This handler comes from BusinessEventBaseValidation rather than SaleOrderValidation.
            // It is the third rule reported against Lines.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(BusinessEventBaseValidation.ValidationTaxRateForForeignCurrency),
                    Severity.Failure,
                    PROPERTY_LINES,
                    "Must select 0% rate Tax code"));
        }

        #endregion

        #region Constants

        /// <summary>
        /// The property_ eventid.
        /// </summary>
        private const string PROPERTY_EVENTID = "EventId";

        /// <summary>
        /// The property_ taxcodeid.
        /// </summary>
        private const string PROPERTY_TAXCODEID = "TaxCodeId";

        /// <summary>
        /// The property_ cardid.
        /// </summary>
        private const string PROPERTY_CARDID = "CardId";

        /// <summary>
        /// The property_ lines.
        /// </summary>
        private const string PROPERTY_LINES = "Lines";

        /// <summary>
        /// The _rule_ reference_for_card
        /// </summary>
        private const string PROPERTY_REFERENCE_FOR_CARD = "ReferenceForCard";

        /// <summary>
        /// The property_ categoryid
        /// </summary>
        private const string PROPERTY_CATEGORYID = "CategoryId";

        /// <summary>
        /// Amount is the property that the credit-limit rule reports against.
        /// </summary>
        private const string PROPERTY_AMOUNT = "Amount";
        #endregion
    }
}
