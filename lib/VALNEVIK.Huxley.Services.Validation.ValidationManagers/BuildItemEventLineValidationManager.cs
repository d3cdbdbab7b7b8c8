/*
 * Supplies IBuildItemEventLine validation with the rules of the inventory build line collection,
 * which are set up once when the manager is constructed for a company file.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of InventoryBuildItemEventLineRuleCollection on IBuildItemEventLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IBuildItemEventLine))]
    public class BuildItemEventLineValidationManager : ValidationManager<IBuildItemEventLine>
    {
        public BuildItemEventLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection is created here and dropped once its Rules are added.
            AddBusinessRules(new InventoryBuildItemEventLineRuleCollection().Rules);
        }
    }
}
