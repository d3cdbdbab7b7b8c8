/*
 * Validates IDraftEntity objects using the business rules of a DraftEntityRuleCollection created
 * in the constructor.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IDraftEntity))]
    public class DraftEntityValidationManager : ValidationManager<IDraftEntity>
    {
        /// <summary>
        /// The factory calls this reflectively, passing the company file through to the base
        /// manager.
        /// </summary>
        public DraftEntityValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new DraftEntityRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
