/*
 * Ties sale order freight lines to a company file and one rule set, and the checking is carried
 * out by the generic base manager.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleOrderFreightLineRuleCollection on ISaleOrderFreightLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleOrderFreightLine))]
    public class SaleOrderFreightLineValidationManager : ValidationManager<ISaleOrderFreightLine>
    {
        public SaleOrderFreightLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Called once the base constructor has run with the company file, so rules are added
            // to an initialised base.
            AddBusinessRules(new SaleOrderFreightLineRuleCollection().Rules);
        }
    }
}
