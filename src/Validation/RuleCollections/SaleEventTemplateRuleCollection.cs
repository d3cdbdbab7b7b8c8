/*
 * Builds the validation rule set for ISaleEventTemplate entities, with every rule at error
 * severity. The checks come from SaleEventTemplateValidation, plus the foreign-key check from
 * CommonBusinessRules. Compared with the sale event set, it has no layout flag and no stock,
 * credit-limit or payment schedule rules.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Templates;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
	///<summary>
	///This rule collection is used by SaleEventTemplate entity types.
	///</summary>
	public class SaleEventTemplateRuleCollection : RuleCollection<ISaleEventTemplate>
	{
		#region Constructor
		/// <summary>
		/// Constructor 
		/// </summary>
		public SaleEventTemplateRuleCollection()
			: base()
		{
            #region Rules
            // Two rules are tied to CardId. This one requires the card reference, and the next
            // checks the card's credit state and type.
            this.Add(new BusinessRule(CommonBusinessRules.ForeignKeyRequired,
                                    Severity.Error,
                                    PROPERTY_CARDID,
                                    "Card is required.",
                                    RuleType.Generic));
            this.Add(new BusinessRule(SaleEventTemplateValidation.ValidateCard,
                                    Severity.Error,
                                    PROPERTY_CARDID,
                                    "Customer Credit is on hold or Invalid CardType",
                                    RuleType.Generic));
            // The template uses its own freight-line check from SaleEventTemplateValidation and
            // reports it against Lines.
            this.Add(new BusinessRule(SaleEventTemplateValidation.ValidationSingleFreightLine,
                                  Severity.Error,
                                  PROPERTY_LINES,
                                  "Must be a single freight line.",
                                  RuleType.Generic));
            // The message names the template, which tells it apart from the sale event version of
            // this rule.
            this.Add(new BusinessRule(SaleEventTemplateValidation.ValidationLayoutTypes,
                                 Severity.Error,
                                 PROPERTY_LINES,
                                 "Cannot Have Different Layout Types on the same Sale Event Template.",
                                 RuleType.Generic));
            #endregion Rules

        }
        #endregion Constructor

        #region Constant
        const string PROPERTY_CARDID = "CardId";
        const string PROPERTY_LINES = "Lines";
        #endregion Constant
    }
}
