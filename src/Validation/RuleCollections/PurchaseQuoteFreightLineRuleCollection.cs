/*
 * Builds the rule set for purchase quote freight lines. It holds one warning that the freight
 * line's account is the Accounts Payable freight link account, reported on AccountId.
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
	/// Business rule component for PurchaseQuoteFreightLine
	/// </summary>
	public class PurchaseQuoteFreightLineRuleCollection : RuleCollection<IPurchaseQuoteFreightLine>
	{
		/// <summary>
		/// Property the freight account rule reports against.
		/// </summary>
		private const string PROPERTY_ACCOUNT_ID = "AccountId";

		#region Constructors

		/// <summary>
		///  Default Constructor
		/// </summary>
		public PurchaseQuoteFreightLineRuleCollection()
		{
            // Registered at WARNING severity, yet it carries the
            // ERROR_PurchaseQuoteFreightAcccountLink code, so callers matching on that code see it
            // whatever the severity.
            Add(new BusinessRule(FinanceLineValidation.ValidationPurchaseQuoteFreightLineLinkedAccount, Severity.WARNING,
                PROPERTY_ACCOUNT_ID, "Freight must use the Accounts Payable freight link account.", RuleType.NONE, ValidationCodes.ERROR_PurchaseQuoteFreightAcccountLink, false));
        }

        #endregion
    }
}
