/*
 * Registers the validation rules for a sale quote template as a smaller counterpart of the sale
 * quote set, with all of them as errors. A card is first required and then checked for credit hold
 * or card type. The lines are then checked for a single freight line and for mixed layout types.
 * No event number, category, credit limit or status rules are registered here.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.Core.Validation; 
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
	public class SaleQuoteTemplateRuleCollection : RuleCollection<ISaleQuoteTemplate>
	{
		private const string PROPERTY_CARDID = "CardId";
		private const string PROPERTY_LINES = "Lines";
		private const string PROPERTY_CATEGORYID = "CategoryId";

		public SaleQuoteTemplateRuleCollection()
		{
			// The required-key rule is added before the card validator on the same property, so a
			// missing card is reported with its own message.
			Add(new BusinessRule(CommonBusinessRules.ForeignKeyRequired, Severity.Error, PROPERTY_CARDID,"Card is required."));
			Add(new BusinessRule(SaleQuoteTemplateValidation.ValidateCard, Severity.Error, PROPERTY_CARDID, "Customer Credit is on hold or Invalid CardType"));
			Add(new BusinessRule(SaleQuoteTemplateValidation.ValidationSingleFreightLine, Severity.Error, PROPERTY_LINES, "Must be a single freight line."));
			Add(new BusinessRule(SaleQuoteTemplateValidation.ValidationLayoutTypes, Severity.Error, PROPERTY_LINES, "Cannot Have Different Layout Types on the same Sale Quote Template."));
		}    
	}
}
