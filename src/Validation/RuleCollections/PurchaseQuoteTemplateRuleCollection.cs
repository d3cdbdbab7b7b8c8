/*
 * Registers the save-time checks for a purchase quote template: a required card reference and two
 * checks over the line collection. Each rule pairs a validation delegate with a severity, the
 * property name its failure is reported against, a message and RuleType.SaveOnly.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class PurchaseQuoteTemplateRuleCollection : RuleCollection<IPurchaseQuoteTemplate>
    {
        private const string PROPERTY_LINES = "Lines";
        private const string PROPERTY_CATEGORYID = "CategoryId";
        private const string PROPERTY_CARDID = "CardId";

        public PurchaseQuoteTemplateRuleCollection()
        {
            Add(new BusinessRule(CommonBusinessRules.ForeignKeyRequired, Severity.Error, PROPERTY_CARDID, "Card is required.", RuleType.SaveOnly));
            // Both line rules report against the same Lines name, so their failures can only be
            // told apart by message.
            Add(new BusinessRule(PurchaseQuoteTemplateValidation.ValidationSingleFreightLine, Severity.Error, PROPERTY_LINES, "Must be a single freight line.", RuleType.SaveOnly));
            Add(new BusinessRule(PurchaseQuoteTemplateValidation.ValidationLayoutTypes, Severity.Error, PROPERTY_LINES, "Cannot Have Different Layout Types on the same Purchase Order Template.", RuleType.SaveOnly));
        }
    }
}
