/*
 * Ties financial lines on sale events to a company file and one rule set, and the generic base
 * manager performs the checks with the rules added during construction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleEventFinancialLineRuleCollection on ISaleEventFinancialLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleEventFinancialLine))]
    public class SaleEventFinancialLineValidationManager : ValidationManager<ISaleEventFinancialLine>
    {
        public SaleEventFinancialLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each construction creates a new rule collection, so instances do not share a
            // collection object.
            AddBusinessRules(new SaleEventFinancialLineRuleCollection().Rules);
        }
    }
}
