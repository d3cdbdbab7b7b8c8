/*
 * Builds the purchase quote rule set. The constructor pairs each check delegate with a severity, a
 * property name and a message, and adds it to the RuleCollection base. Most checks come from
 * PurchaseQuoteValidation, including the foreign-currency tax-rate check; the length, spacing and
 * pattern checks are the shared CommonBusinessRules ones. Duplicate identifiers, a missing
 * supplier ABN, the wildcard-character check and the credit limit are errors, and every other
 * check is a warning.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
	/// <summary>
	/// Business rule component for PurchaseQuote
	/// </summary>
	public class PurchaseQuoteRuleCollection : RuleCollection<IPurchaseQuote>
	{
		/// <summary>
		/// Property names for the rules below. Several pairs hold the same text, so rules keyed by
		/// either constant in a pair attach to the same property.
		/// </summary>
		private const string PROPERTY_PURCHASE_QUOTE_CARDID = "CardId";
		/// <summary>
		/// Same text as PROPERTY_PURCHASE_QUOTE_EVENTID, so both refer to EventId.
		/// </summary>
		private const string PROPERTY_PURCHASE_QUOTE_PURCHASE_NUMBER = "EventId";
		private const string PROPERTY_PURCHASE_QUOTE_LINES = "Lines";
		private const string PROPERTY_REFERENCE_FOR_CARD = "ReferenceForCard";
		private const string PROPERTY_PURCHASE_QUOTE_EVENTID = "EventId";
		/// <summary>
		/// Same text as PROPERTY_PURCHASE_QUOTE_LINES, and this is the constant the line-level
		/// rules below use.
		/// </summary>
		private const string PROPERTY_PURCHASE_LINES = "Lines";
        private const string PROPERTY_CATEGORYID = "CategoryId";
        private const string PROPERTY_AMOUNT = "Amount";

		#region Constructors

		/// <summary>
		///  Default Constructor
		/// </summary>
		public PurchaseQuoteRuleCollection()
		{

			// Duplicate checks on EventId and ReferenceForCard are both errors.
			Add(new BusinessRule(PurchaseQuoteValidation.ValidationDuplicatePurchaseQuoteId, Severity.ERROR,
				PROPERTY_PURCHASE_QUOTE_EVENTID, "The purchase order number is duplicated."));

			Add(new BusinessRule(PurchaseQuoteValidation.ValidationDuplicateSupplierInvoiceIdentifier, Severity.ERROR,
			   PROPERTY_REFERENCE_FOR_CARD, "The supplier invoice identifier is duplicated."));

			Add(new BusinessRule(PurchaseQuoteValidation.ValidationPurchaseIsAppliedToCardVendorType, Severity.WARNING,
				PROPERTY_PURCHASE_QUOTE_CARDID, "The card needs to be a supplier type."));

			// Concerns the supplier but is reported against Lines, at error severity.
			Add(new BusinessRule(PurchaseQuoteValidation.ValidationSupplierHasABNNumber, Severity.ERROR,
				PROPERTY_PURCHASE_LINES, "The supplier has not supplied an ABN number."));

            // StringMaxLength receives no length, and the limits 20 and 8 appear only in the
            // messages, so a changed limit must be carried into these texts.
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.WARNING,
                PROPERTY_REFERENCE_FOR_CARD, "Card Reference maximum length is 20"));

            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.WARNING,
                PROPERTY_PURCHASE_QUOTE_EVENTID, "EventID maximum length is 8"));

            // Leading and trailing spaces are separate rules, so a value padded on both sides
            // fails both.
            Add(new BusinessRule(CommonBusinessRules.StringNoLeadingSpaces, Severity.WARNING,
             PROPERTY_PURCHASE_QUOTE_EVENTID, "EventID cannot contain leading spaces."));

            Add(new BusinessRule(CommonBusinessRules.StringNoTrailingSpaces, Severity.WARNING,
            PROPERTY_PURCHASE_QUOTE_EVENTID, "EventID cannot contain trailing spaces."));

            Add(new BusinessRule(PurchaseQuoteValidation.ValidationLayoutTypes, Severity.WARNING,
				PROPERTY_PURCHASE_LINES, "Cannot Have Different Layout Types on the same Purchase Quote."));

            // The layout-type and single-freight-line checks both report on Lines, so their
            // failures appear together against that property.
            Add(new BusinessRule(PurchaseQuoteValidation.ValidationPurchaseQuoteOneFreightLine, Severity.WARNING,
				PROPERTY_PURCHASE_LINES, "Can only have one freight line in a purchase quote"));

            // Per its message, the category check applies only when the Use Category Preference
            // setting is on.
            Add(new BusinessRule(PurchaseQuoteValidation.ValidateCategoryRequired, Severity.WARNING,
               PROPERTY_CATEGORYID, "Category required since Use Category Preference is checked"));

            // No pattern is passed here, so the characters that are rejected are decided inside
            // RegularExpressionMatch and not by this message text.
            Add(
				new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.ERROR,
				PROPERTY_PURCHASE_QUOTE_EVENTID, "Since the characters '*' and' are used as wildcards when reporting, you shouldn't use them in your purchase number."));

            // Credit limit failures are errors on Amount.
            Add(new BusinessRule(PurchaseQuoteValidation.ValidationCreditLimit, Severity.ERROR,
				PROPERTY_AMOUNT, "Exceeds Credit Limit."));

            // Unlike the purchase order set, this tax-rate check comes from
            // PurchaseQuoteValidation, not BusinessEventBaseValidation.
            Add(new BusinessRule(PurchaseQuoteValidation.ValidationTaxRateForForeignCurrency, Severity.WARNING, PROPERTY_PURCHASE_LINES, "Must select 0% rate Tax code"));
        }

        #endregion
    }
}
