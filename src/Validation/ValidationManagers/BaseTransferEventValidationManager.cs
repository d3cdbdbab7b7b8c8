/*
 * Validates IBaseTransferEvent objects, tagged for that type, with rules taken from a new
 * BaseTransferEventRuleCollection.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IBaseTransferEvent))]
    public class BaseTransferEventValidationManager : ValidationManager<IBaseTransferEvent>
    {
        /// <summary>
        /// The company file goes to the base constructor, and the rules are attached right after.
        /// </summary>
        public BaseTransferEventValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new BaseTransferEventRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
