/*
 * Loads the rules of SaleQuoteSubTotalLineRuleCollection into a ValidationManager for
 * ISaleQuoteSubTotalLine when constructed. The attribute and the generic argument name the same
 * interface and should stay matched.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleQuoteSubTotalLineRuleCollection on ISaleQuoteSubTotalLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleQuoteSubTotalLine))]
    public class SaleQuoteSubTotalLineValidationManager : ValidationManager<ISaleQuoteSubTotalLine>
    {
        /// <summary>
        /// The company file goes only to the base constructor, which runs before this body.
        /// </summary>
        public SaleQuoteSubTotalLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new rule collection is built per manager; only its Rules are passed on and the
            // collection is not kept.
            AddBusinessRules(new SaleQuoteSubTotalLineRuleCollection().Rules);
        }
    }
}
