/*
 * Declares the rule set for purchase quote line templates. Its constructor adds no rules, so the
 * set stays as the RuleCollection base type builds it.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
	/// <summary>
	/// Business rule component for PurchaseQuoteLineTemplate
	/// </summary>
	public class PurchaseQuoteLineTemplateRuleCollection : RuleCollection<IPurchaseQuoteLineTemplate>
	{
		/// <summary>
		/// Name of the Identifier property, in the form rule keys take elsewhere.
		/// </summary>
		private const string PROPERTY_PurchaseQuoteLineTemplate_NUMBER = "Identifier";

		#region Constructors

		/// <summary>
		///  Default Constructor
		/// </summary>
		public PurchaseQuoteLineTemplateRuleCollection()
		{
		}

		#endregion
	}
}
