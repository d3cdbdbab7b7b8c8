/*
 * Builds the rule set for purchase quote item lines with two warnings. The first checks the item
 * type on ItemId. The second checks that Amount agrees with the quantity, price and discount.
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
	/// Business rule component for PurchaseQuoteItemLine
	/// </summary>
	public class PurchaseQuoteItemLineRuleCollection : RuleCollection<IPurchaseQuoteItemLine>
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
		public PurchaseQuoteItemLineRuleCollection()
		{

			// ValidationPurchaseItemType is shared with the item line template set, and the
			// validation code passed here is what marks the failure as the quote line's.
			Add(new BusinessRule(ItemLineValidation.ValidationPurchaseItemType, Severity.WARNING,
                PROPERTY_ITEM_ID, "The item needs to be of type buy or inventoried.", RuleType.NONE, ValidationCodes.ERROR_PurchasequoteItemlineItemTypes, false));

            // The balance calculation is done inside PurchaseQuoteItemLineValidation, and this
            // rule only reports its result on Amount.
            Add(new BusinessRule(PurchaseQuoteItemLineValidation.ValidationItemLineTotalBalance, Severity.WARNING,
                PROPERTY_AMOUNT, "The item total amount does not balance with the quantity, price and discount calculation."));
        }

        #endregion
    }
}
