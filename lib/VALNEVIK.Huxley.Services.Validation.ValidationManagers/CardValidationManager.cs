/*
 * Sets up ICard validation with CardRuleCollection; the rules go in during construction, after the
 * company file reaches the base class.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CardRuleCollection on ICard.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICard))]
    public class CardValidationManager : ValidationManager<ICard>
    {
        public CardValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each manager gets its own collection instance.
            AddBusinessRules(new CardRuleCollection().Rules);
        }
    }
}
