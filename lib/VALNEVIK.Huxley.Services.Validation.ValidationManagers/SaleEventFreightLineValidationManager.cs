/*
 * Sets up validation of freight lines on sale events: the base manager receives the company file,
 * then gets the freight line rules to apply.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleEventFreightLineRuleCollection on ISaleEventFreightLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleEventFreightLine))]
    public class SaleEventFreightLineValidationManager : ValidationManager<ISaleEventFreightLine>
    {
        public SaleEventFreightLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Only the collection's Rules list is handed on, and the collection instance is
            // dropped.
            AddBusinessRules(new SaleEventFreightLineRuleCollection().Rules);
        }
    }
}
