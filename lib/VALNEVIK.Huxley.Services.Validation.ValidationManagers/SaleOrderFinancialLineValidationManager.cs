/*
 * Validates financial lines on sale orders. The generic base manager gets the company file and the
 * rules added in the constructor, and it performs the checks.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleOrderFinancialLineRuleCollection on ISaleOrderFinancialLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleOrderFinancialLine))]
    public class SaleOrderFinancialLineValidationManager : ValidationManager<ISaleOrderFinancialLine>
    {
        public SaleOrderFinancialLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each manager builds its own rule collection and passes on just its Rules.
            AddBusinessRules(new SaleOrderFinancialLineRuleCollection().Rules);
        }
    }
}
