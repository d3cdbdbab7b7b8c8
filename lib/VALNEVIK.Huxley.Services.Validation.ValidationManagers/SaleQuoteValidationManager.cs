/*
 * Loads the rules of SaleQuoteRuleCollection into a ValidationManager for ISaleQuote when
 * constructed. The attribute and the generic argument name the same interface, so change them
 * together.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleQuoteRuleCollection on ISaleQuote.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleQuote))]
    public class SaleQuoteValidationManager : ValidationManager<ISaleQuote>
    {
        /// <summary>
        /// The company file goes only to the base constructor.
        /// </summary>
        public SaleQuoteValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules come from a fresh collection for this instance; the collection itself is not
            // kept.
            AddBusinessRules(new SaleQuoteRuleCollection().Rules);
        }
    }
}
