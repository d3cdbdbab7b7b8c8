/*
 * Validation manager for IBusinessEventBase, whose constructor adds the Rules of a fresh
 * BusinessEventBaseRuleCollection.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IBusinessEventBase))]
    public class BusinessEventBaseValidationManager : ValidationManager<IBusinessEventBase>
    {
        /// <summary>
        /// The signature must remain a single ICompanyFile for the factory to create the manager by
        /// reflection.
        /// </summary>
        public BusinessEventBaseValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new BusinessEventBaseRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
