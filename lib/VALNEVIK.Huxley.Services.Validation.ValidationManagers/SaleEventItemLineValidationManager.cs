/*
 * Ties sale event item lines to a company file and one rule set, with the checking done by the
 * generic base manager.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleEventItemLineRuleCollection on ISaleEventItemLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleEventItemLine))]
    public class SaleEventItemLineValidationManager : ValidationManager<ISaleEventItemLine>
    {
        public SaleEventItemLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new collection is created each time a manager is constructed.
            AddBusinessRules(new SaleEventItemLineRuleCollection().Rules);
        }
    }
}
