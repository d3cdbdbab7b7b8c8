/*
 * Declares the rule set for purchase quote sub-total lines. Its constructor adds no rules, so the
 * set stays as the RuleCollection base type builds it.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
	/// <summary>
	/// Business rule component for PurchaseQuoteSubTotalLine
	/// </summary>
	public class PurchaseQuoteSubTotalLineRuleCollection : RuleCollection<IPurchaseQuoteSubTotalLine>
	{
		/// <summary>
		/// Name of the Identifier property, in the form rule keys take elsewhere.
		/// </summary>
		private const string PROPERTY_PurchaseQuoteSubTotalLine_NUMBER = "Identifier";

		#region Constructors

		/// <summary>
		///  Default Constructor
		/// </summary>
		public PurchaseQuoteSubTotalLineRuleCollection()
		{
		}

		#endregion
	}
}
