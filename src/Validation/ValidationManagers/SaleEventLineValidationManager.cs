/*
 * Validation manager for ISaleEventLine whose constructor adds the rules of a new
 * SaleEventLineRuleCollection to the base manager.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(ISaleEventLine))]
    public class SaleEventLineValidationManager : ValidationManager<ISaleEventLine>
    {
        /// <summary>
        /// Built through reflection with the company file as its only argument.
        /// </summary>
        public SaleEventLineValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new SaleEventLineRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
