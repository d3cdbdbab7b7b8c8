/*
 * Validation manager for IActivitySlipTransactionLine that takes its business rules from an
 * ActivitySlipTransactionLineRuleCollection created in the constructor.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IActivitySlipTransactionLine))]
    public class ActivitySlipTransactionLineValidationManager : ValidationManager<IActivitySlipTransactionLine>
    {
        /// <summary>
        /// Reflection finds this constructor because its sole parameter is exactly ICompanyFile;
        /// adding a second parameter would make registration fail.
        /// </summary>
        public ActivitySlipTransactionLineValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new ActivitySlipTransactionLineRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
