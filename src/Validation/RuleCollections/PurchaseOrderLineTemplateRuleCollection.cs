/*
 * Declares the validation rule set for purchase order line templates. Its constructor adds no
 * rules, so the set is left exactly as the RuleCollection base type builds it.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
	/// <summary>
	/// Business rule component for PurchaseOrderLineTemplate
	/// </summary>
	public class PurchaseOrderLineTemplateRuleCollection : RuleCollection<IPurchaseOrderLineTemplate>
	{
		/// <summary>
		/// Name of the Identifier property, in the form other collections pass to BusinessRule.
		/// </summary>
		private const string PROPERTY_PurchaseOrderLineTemplate_NUMBER = "Identifier";

		#region Constructors

		/// <summary>
		///  Default Constructor
		/// </summary>
		public PurchaseOrderLineTemplateRuleCollection()
		{
		}

		#endregion
	}
}
