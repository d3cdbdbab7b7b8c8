/*
 * Validates IBuildItemEvent entities with the inventory build event rules; IBuildItemEventLine has
 * its own manager with a separate collection.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of InventoryBuildItemEventRuleCollection on IBuildItemEvent.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IBuildItemEvent))]
    public class BuildItemEventValidationManager : ValidationManager<IBuildItemEvent>
    {
        public BuildItemEventValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The rules are added only after the base constructor has taken the company file.
            AddBusinessRules(new InventoryBuildItemEventRuleCollection().Rules);
        }
    }
}
