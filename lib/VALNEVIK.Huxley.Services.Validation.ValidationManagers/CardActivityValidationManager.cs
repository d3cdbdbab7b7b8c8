/*
 * Builds an ICardActivity validator whose only rules come from CardActivityRuleCollection, loaded
 * when the manager is created for a company file.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CardActivityRuleCollection on ICardActivity.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICardActivity))]
    public class CardActivityValidationManager : ValidationManager<ICardActivity>
    {
        public CardActivityValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // AddBusinessRules hands these rules to the base manager.
            AddBusinessRules(new CardActivityRuleCollection().Rules);
        }
    }
}
