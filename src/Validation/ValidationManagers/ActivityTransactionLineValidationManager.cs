/*
 * Validation manager for IActivityTransactionLine; its rules come from an
 * ActivityTransactionLineRuleCollection added during construction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IActivityTransactionLine))]
    public class ActivityTransactionLineValidationManager : ValidationManager<IActivityTransactionLine>
    {
        /// <summary>
        /// This public one-parameter ICompanyFile constructor is the form
        /// GetValidationManagerConstructor searches for, both when the type is registered and when
        /// it is created.
        /// </summary>
        public ActivityTransactionLineValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new ActivityTransactionLineRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
