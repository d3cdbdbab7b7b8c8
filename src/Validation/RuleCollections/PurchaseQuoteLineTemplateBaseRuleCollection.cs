/*
 * Declares the rule set for the purchase quote line template base type. Its constructor adds no
 * rules, so the set stays as the RuleCollection base type builds it.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
	/// <summary>
	/// Business rule component for PurchaseQuoteLineTemplateBase
	/// </summary>
	public class PurchaseQuoteLineTemplateBaseRuleCollection : RuleCollection<IPurchaseQuoteLineTemplateBase>
	{
		/// <summary>
		/// Name of the Identifier property, in the form rule keys take elsewhere.
		/// </summary>
		private const string PROPERTY_PurchaseQuoteLineTemplateBase_NUMBER = "Identifier";

		#region Constructors

		/// <summary>
		///  Default Constructor
		/// </summary>
		public PurchaseQuoteLineTemplateBaseRuleCollection()
		{
		}

		#endregion
	}
}
