/*
 * Builds the invariant rules checked on a whole purchase event, covering its identifiers,
 * accounts, card, line composition, stock effects, credit limit and tax reporting. Rules are
 * reported against the string property names below. Several different rules can share one
 * property, most often Lines. Warnings flag unusual but allowed values, such as duplicate numbers
 * or a likely wrong account, while Errors cover the card type, stock, line layout and tax
 * reporting. None of these rules passes a validation code.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.Resources;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.CommonRules;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class PurchaseEventRuleCollection : RuleCollection<IPurchaseEvent>
    {
        /// <summary>
        /// Each constant is matched by string against a property of IPurchaseEvent.
        /// </summary>
        private const string PROPERTY_PURCHASE_EVENT_ACCOUNTID = "AccountId";
        /// <summary>
        /// PROPERTY_PURCHASE_EVENT_CARDID and PROPERTY_CARDID both hold "CardId", so rules using
        /// either report against the same property.
        /// </summary>
        private const string PROPERTY_PURCHASE_EVENT_CARDID = "CardId";
        private const string PROPERTY_PURCHASE_EVENT_EVENT_ID = "EventId";
        /// <summary>
        /// PROPERTY_PURCHASE_EVENT_LINES and PROPERTY_LINES both hold "Lines".
        /// </summary>
        private const string PROPERTY_PURCHASE_EVENT_LINES = "Lines";
        private const string PROPERTY_REFERENCE_FOR_CARD = "ReferenceForCard";
        private const string PROPERTY_LINES = "Lines";
        private const string PROPERTY_AMOUNT = "Amount";
        private const string PROPERTY_CARDID = "CardId";

        public PurchaseEventRuleCollection()
        {
            // The regular-expression rule is given no pattern in this call; only the property,
            // message and severity are set here.
            Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch,
            Severity.Warning,
            PROPERTY_PURCHASE_EVENT_EVENT_ID,
            "Since the characters '*' and' are used as wildcards when reporting, you shouldn't use them in your purchase number.",
            RuleType.Invariant));

            // The duplicate purchase number is a Warning, so it does not raise an error.
            Add(new BusinessRule(PurchaseEventValidation.ValidationDuplicatePurchaseEventId,
            Severity.Warning,
            PROPERTY_PURCHASE_EVENT_EVENT_ID,
            "The purchase number is duplicated.",
            RuleType.Invariant));

            // The duplicate check on ReferenceForCard is also a Warning.
            Add(new BusinessRule(PurchaseEventValidation.ValidationDuplicateSupplierInvoiceIdentifier,
            Severity.Warning,
            PROPERTY_REFERENCE_FOR_CARD,
            "The supplier invoice identifier is duplicated.",
            RuleType.Invariant));

            // Two separate warnings are both reported against AccountId: this one and the
            // liability-account check below.
            Add(new BusinessRule(PurchaseEventValidation.ValidationTradeCreditorAccount,
            Severity.Warning,
            PROPERTY_PURCHASE_EVENT_ACCOUNTID,
            "The account should use the Liability Account for tracking payables.",
            RuleType.Invariant));

            Add(new BusinessRule(PurchaseEventValidation.ValidationLiabilityAccountWarning,
            Severity.Warning,
            PROPERTY_PURCHASE_EVENT_ACCOUNTID,
            "Creditor account is usually a liability account",
            RuleType.Invariant));

            // A card that is not a supplier is an Error, unlike the account warnings above.
            Add(new BusinessRule(PurchaseEventValidation.ValidationPurchaseIsAppliedToCardVendorType,
            Severity.Error,
            PROPERTY_PURCHASE_EVENT_CARDID,
             "The card needs to be a supplier type.",
            RuleType.Invariant));

            // The ABN check is reported against Lines, not CardId.
            Add(new BusinessRule(PurchaseEventValidation.ValidationSupplierHasABNNumber,
            Severity.Warning,
            PROPERTY_LINES,
            "The supplier has not supplied an ABN number.",
            RuleType.Invariant));
            
            // Unit counts get two rules on Lines: this Warning for a negative on-hand result and
            // the Error below for insufficient stock.
            Add(new BusinessRule(PurchaseEventValidation.ValidateUnitCountForNegativeInventory,
            Severity.Warning,
            PROPERTY_LINES,
            "Recording this purchase will result in a negative on-hand quantity for one or more items.",
            RuleType.Invariant));

            Add(new BusinessRule(PurchaseEventValidation.ValidateUnitCount,
            Severity.Error,
            PROPERTY_LINES,
            "Insufficient Stock to record transaction",
            RuleType.Invariant));

            // An invalid quantity or current value is an Error against Lines.
            Add(new BusinessRule(PurchaseEventValidation.ValidateCurrentValue,
            Severity.Error,
            PROPERTY_LINES,
            "Result in invalid quantity and current value",
            RuleType.Invariant));

            // The next three Error rules constrain which lines may appear together on one purchase
            // event.
            Add(new BusinessRule(PurchaseEventValidation.ValidationSingleFreightLine,
            Severity.Error,
            PROPERTY_LINES,
            "Must be a single freight line.",
            RuleType.Invariant));

            Add(new BusinessRule(PurchaseEventValidation.ValidationLayoutTypes,
            Severity.Error,
            PROPERTY_LINES,
            "Cannot Have Different Layout Types on the same Purchase Order.",
            RuleType.Invariant));

            Add(new BusinessRule(PurchaseEventValidation.ValidationSingleHistoricalLineAndNoOtherLineType,
            Severity.Error,
            PROPERTY_LINES,
            "Must be one and only Historical line.",
            RuleType.Invariant));

            // The credit-limit check is a Warning reported against Amount.
            Add(new BusinessRule(PurchaseEventValidation.ValidationCreditLimit,
                Severity.Warning,
                PROPERTY_AMOUNT,
                "Exceeds Credit Limit.",
                RuleType.Invariant));

            // Tax reporting is checked against CardId, using the PROPERTY_CARDID constant.
            Add(new BusinessRule(PurchaseEventValidation.ValidationTaxReportableValid,
           Severity.Error,
           PROPERTY_CARDID,
           "Must be a supplier to be Tax Reportable",
           RuleType.Invariant));

        }
    }
}
