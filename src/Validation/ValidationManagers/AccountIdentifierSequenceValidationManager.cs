/*
 * Validation manager for ISAPIAccountIdentifierSequence; the constructor adds the business rules
 * of a newly created AccountIdentifierSequenceRuleCollection to the base manager.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(ISAPIAccountIdentifierSequence))]
    public class AccountIdentifierSequenceValidationManager : ValidationManager<ISAPIAccountIdentifierSequence>
    {
        /// <summary>
        /// The ICompanyFile goes to the base class; the factory supplies it when invoking this
        /// constructor by reflection.
        /// </summary>
        public AccountIdentifierSequenceValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new AccountIdentifierSequenceRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
