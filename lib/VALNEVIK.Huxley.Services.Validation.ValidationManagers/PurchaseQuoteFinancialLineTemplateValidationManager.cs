/*
 * The attribute pairs this manager with IPurchaseQuoteFinancialLineTemplate. It holds no state of
 * its own and relies on ValidationManager apart from choosing the rules.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PurchaseQuoteFinancialLineTemplateRuleCollection on IPurchaseQuoteFinancialLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseQuoteFinancialLineTemplate))]
    public class PurchaseQuoteFinancialLineTemplateValidationManager : ValidationManager<IPurchaseQuoteFinancialLineTemplate>
    {
        /// <summary>
        /// The base constructor takes the company file before this body adds any rules.
        /// </summary>
        public PurchaseQuoteFinancialLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance creates its own collection and passes only its Rules to
            // AddBusinessRules. The collection object is not stored.
            AddBusinessRules(new PurchaseQuoteFinancialLineTemplateRuleCollection().Rules);
        }
    }
}
