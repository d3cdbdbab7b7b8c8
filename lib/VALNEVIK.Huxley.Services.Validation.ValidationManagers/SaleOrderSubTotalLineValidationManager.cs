/*
 * Ties subtotal lines on sale orders to a company file and one rule set, and the generic base
 * manager does the checking.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleOrderSubTotalLineRuleCollection on ISaleOrderSubTotalLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleOrderSubTotalLine))]
    public class SaleOrderSubTotalLineValidationManager : ValidationManager<ISaleOrderSubTotalLine>
    {
        public SaleOrderSubTotalLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Runs after the base constructor, so the rules are added to an already initialised
            // base.
            AddBusinessRules(new SaleOrderSubTotalLineRuleCollection().Rules);
        }
    }
}
