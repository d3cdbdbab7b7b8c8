/*
 * Builds the purchase order template rule set with three warning-level checks: a card must be set,
 * the lines may hold only one freight line, and the lines may use only one layout type. It has
 * none of the purchase order's duplicate-number, length, ABN or credit-limit checks.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
	/// <summary>
	/// Business rule component for PurchaseOrderTemplate
	/// </summary>
	public class PurchaseOrderTemplateRuleCollection : RuleCollection<IPurchaseOrderTemplate>
	{
		/// <summary>
		/// Property names the rules below report against.
		/// </summary>
		private const string PROPERTY_LINES = "Lines";
        private const string PROPERTY_CATEGORYID = "CategoryId";
        private const string PROPERTY_CARDID = "CardId";

		#region Constructors

		/// <summary>
		///  Default Constructor
		/// </summary>
		public PurchaseOrderTemplateRuleCollection()
		{
			// ForeignKeyRequired is the shared check from CommonBusinessRules, and here it is only
			// a warning on CardId.
			Add(new BusinessRule(CommonBusinessRules.ForeignKeyRequired, Severity.WARNING,
				PROPERTY_CARDID, "Card is required."));

			// The line checks use the template-specific PurchaseOrderTemplateValidation delegates,
			// not the PurchaseOrderValidation ones the purchase order set uses.
			Add(new BusinessRule(PurchaseOrderTemplateValidation.ValidationSingleFreightLine, Severity.WARNING,
				PROPERTY_LINES, "Must be a single freight line."));

			Add(new BusinessRule(PurchaseOrderTemplateValidation.ValidationLayoutTypes, Severity.WARNING,
				PROPERTY_LINES, "Cannot Have Different Layout Types on the same Purchase Order Template."));
		}

		#endregion
	}
}
