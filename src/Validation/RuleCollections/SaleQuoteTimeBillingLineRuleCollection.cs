/*
 * Declares the rule collection for sale quote time billing lines; its body registers no rules of
 * its own.
 */
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class SaleQuoteTimeBillingLineRuleCollection : RuleCollection<ISaleQuoteTimeBillingLine>
    {
        private const string PROPERTY_SaleQuoteTimeBillingLine_NUMBER = "Identifier";
    }
}
