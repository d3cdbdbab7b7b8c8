/*
 * Builds the rule set for purchase quote freight line templates. It holds one warning on
 * AccountId, checked by the template-specific freight link delegate.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
	/// <summary>
	/// Business rule component for PurchaseQuoteFreightLineTemplate
	/// </summary>
	public class PurchaseQuoteFreightLineTemplateRuleCollection : RuleCollection<IPurchaseQuoteFreightLineTemplate>
	{
		/// <summary>
		/// Property the freight account rule reports against.
		/// </summary>
		private const string PROPERTY_ACCOUNT_ID = "AccountId";

		#region Constructors

		/// <summary>
		///  Default Constructor
		/// </summary>
		public PurchaseQuoteFreightLineTemplateRuleCollection()
		{
            // Uses the template delegate ValidationPurchaseQuoteFreightLineTemplateLinkAccount and
            // the template code, and the message matches the freight line rule word for word.
            Add(new BusinessRule(FinanceLineValidation.ValidationPurchaseQuoteFreightLineTemplateLinkAccount, Severity.WARNING,
               PROPERTY_ACCOUNT_ID, "Freight must use the Accounts Payable freight link account.", RuleType.NONE, ValidationCodes.ERROR_PurchaseQuoteTemplateFreightAcccountLink, false));
        }


		#endregion
	}
}
