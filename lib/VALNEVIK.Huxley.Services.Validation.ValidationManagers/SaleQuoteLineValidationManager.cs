/*
 * Loads the rules of SaleQuoteLineRuleCollection into a ValidationManager for ISaleQuoteLine when
 * constructed. The attribute and the generic argument name the same interface, so keep them in
 * step.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleQuoteLineRuleCollection on ISaleQuoteLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleQuoteLine))]
    public class SaleQuoteLineValidationManager : ValidationManager<ISaleQuoteLine>
    {
        /// <summary>
        /// Only the base constructor receives the company file.
        /// </summary>
        public SaleQuoteLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules are added after the base is built, from a collection created for this instance
            // alone.
            AddBusinessRules(new SaleQuoteLineRuleCollection().Rules);
        }
    }
}
