/*
 * Validates IUnitOfMeasure objects, tagged for that type, with rules from a fresh
 * UnitOfMeasureRuleCollection.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IUnitOfMeasure))]
    public class UnitOfMeasureValidationManager : ValidationManager<IUnitOfMeasure>
    {
        /// <summary>
        /// Each instance builds its own rule collection, and the factory supplies the company file
        /// by reflection.
        /// </summary>
        public UnitOfMeasureValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new UnitOfMeasureRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
