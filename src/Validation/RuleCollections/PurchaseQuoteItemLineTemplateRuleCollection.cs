/*
 * Builds the rule set for purchase quote item line templates. It mirrors the item line set, with
 * the template validation code and a template-specific balance check.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
	/// <summary>
	/// Business rule component for PurchaseQuoteItemLineTemplate
	/// </summary>
	public class PurchaseQuoteItemLineTemplateRuleCollection : RuleCollection<IPurchaseQuoteItemLineTemplate>
	{
		/// <summary>
		/// Property names the two rules report against.
		/// </summary>
		private const string PROPERTY_ITEM_ID = "ItemId";
        private const string PROPERTY_AMOUNT = "Amount";

		#region Constructors

		/// <summary>
		///  Default Constructor
		/// </summary>
		public PurchaseQuoteItemLineTemplateRuleCollection()
		{
            // Same shared item-type delegate as the item line rule, told apart only by the code
            // ERROR_PurchasequoteTemplateItemlineItemTypes.
            Add(new BusinessRule(ItemLineValidation.ValidationPurchaseItemType, Severity.WARNING,
                PROPERTY_ITEM_ID, "The item needs to be of type buy or inventoried.", RuleType.NONE, ValidationCodes.ERROR_PurchasequoteTemplateItemlineItemTypes, false));

            // The balance check comes from PurchaseQuoteItemLineTemplateValidation, not the item
            // line class, so the two sets can compute balance differently.
            Add(new BusinessRule(PurchaseQuoteItemLineTemplateValidation.ValidationItemLineTotalBalance, Severity.WARNING,
                PROPERTY_AMOUNT, "The item total amount does not balance with the quantity, price and discount calculation."));
        }

        #endregion
    }
}
