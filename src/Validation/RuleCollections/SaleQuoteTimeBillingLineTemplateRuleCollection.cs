/*
 * Declares the rule collection for sale quote time billing line templates; its body adds no rules
 * of its own.
 */
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class SaleQuoteTimeBillingLineTemplateRuleCollection : RuleCollection<ISaleQuoteTimeBillingLineTemplate>
    {
        private const string PROPERTY_SaleQuoteTimeBillingLineTemplate_NUMBER = "Identifier";
    }
}
