/*
 * Builds the purchase order rule set. The constructor pairs each check delegate with a severity,
 * the name of the property the result is reported against, and a message, then adds it to the
 * RuleCollection base. The checks come from PurchaseOrderValidation, the shared
 * CommonBusinessRules and BusinessEventBaseValidation. Duplicate identifiers, a missing supplier
 * ABN, the wildcard-character check and the credit limit are registered as errors, and every other
 * check as a warning.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
	/// <summary>
	/// Business rule component for PurchaseOrder
	/// </summary>
	public class PurchaseOrderRuleCollection : RuleCollection<IPurchaseOrder>
	{
		/// <summary>
		/// Property name strings given to each BusinessRule, so that a failed check is attached to
		/// that property of the purchase order.
		/// </summary>
		private const string PROPERTY_EVENTID = "EventId";
		private const string PROPERTY_CARDID = "CardId";
		private const string PROPERTY_REFERENCE_FOR_CARD = "ReferenceForCard";
		private const string PROPERTY_LINES = "Lines";
        private const string PROPERTY_CATEGORYID = "CategoryId";
        private const string PROPERTY_AMOUNT = "Amount";

		#region Constructors

		/// <summary>
		///  Default Constructor
		/// </summary>
		public PurchaseOrderRuleCollection()
		{
            Add(new BusinessRule(PurchaseOrderValidation.ValidationDuplicatePurchaseEventId, Severity.ERROR,
				PROPERTY_EVENTID, "The purchase number is duplicated."));

            // Reported against ReferenceForCard, the property that holds the supplier invoice
            // identifier named in this message and in the length message below.
            Add(new BusinessRule(PurchaseOrderValidation.ValidationDuplicateSupplierInvoiceIdentifier, Severity.ERROR,
               PROPERTY_REFERENCE_FOR_CARD, "The supplier invoice identifier is duplicated."));

            // StringMaxLength receives no length here, and the limits 20 and 8 appear only in the
            // messages, so a changed limit must be carried into these texts as well.
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.WARNING,
            PROPERTY_REFERENCE_FOR_CARD, "Supplier Invoice Identifier maximum length is 20"));

            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.WARNING,
                PROPERTY_EVENTID, "Purchase Order Identifier maximum length is 8"));

            // Leading and trailing spaces are separate rules on EventId, so each can fail on its
            // own, and a value padded on both sides fails both.
            Add(new BusinessRule(CommonBusinessRules.StringNoLeadingSpaces, Severity.WARNING,
            PROPERTY_EVENTID, "EventID cannot contain leading spaces."));

            Add(new BusinessRule(CommonBusinessRules.StringNoTrailingSpaces, Severity.WARNING,
            PROPERTY_EVENTID, "EventID cannot contain trailing spaces."));

            Add(new BusinessRule(PurchaseOrderValidation.ValidationPurchaseIsAppliedToCardVendorType, Severity.WARNING,
				PROPERTY_CARDID, "The card needs to be a supplier type."));

            // Concerns the supplier card but is reported against Lines rather than CardId, at
            // error severity.
            Add(new BusinessRule(PurchaseOrderValidation.ValidationSupplierHasABNNumber, Severity.ERROR,
                PROPERTY_LINES, "The supplier has not supplied an ABN number."));

            // Both line-structure checks report against Lines: one allows a single freight line,
            // the other allows a single layout type across all lines.
            Add(new BusinessRule(PurchaseOrderValidation.ValidationSingleFreightLine, Severity.WARNING,
               PROPERTY_LINES, "Must be a single freight line."));

            Add(new BusinessRule(PurchaseOrderValidation.ValidationLayoutTypes, Severity.WARNING,
				PROPERTY_LINES, "Cannot Have Different Layout Types on the same Purchase Order."));

            // Reported against CategoryId; per its message, the check applies only when the Use
            // Category Preference setting is on.
            Add(new BusinessRule(PurchaseOrderValidation.ValidateCategoryRequired, Severity.WARNING,
               PROPERTY_CATEGORYID, "Category required since Use Category Preference is checked"));

            // No pattern is passed here, so the characters that are rejected are decided inside
            // RegularExpressionMatch and not by this message text.
            Add(
				new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.ERROR,
                PROPERTY_EVENTID, "Since the characters '*' and' are used as wildcards when reporting, you shouldn't use them in your purchase number."));

            // Registered as an error on Amount, so an over-limit order is reported at the same
            // severity as a duplicate number.
            Add(new BusinessRule(PurchaseOrderValidation.ValidationCreditLimit, Severity.ERROR,
				PROPERTY_AMOUNT, "Exceeds Credit Limit."));

            Add(new BusinessRule(PurchaseOrderValidation.ValidationTaxReportableValid, Severity.WARNING,
               PROPERTY_CARDID, "Must be a supplier to be Tax Reportable"));

            // The foreign-currency tax-rate check comes from BusinessEventBaseValidation rather
            // than PurchaseOrderValidation, and it reports on Lines.
            Add(new BusinessRule(BusinessEventBaseValidation.ValidationTaxRateForForeignCurrency, Severity.WARNING, PROPERTY_LINES, "Must select 0% rate Tax code"));
        }

        #endregion
    }
}
