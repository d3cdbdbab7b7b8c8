/*
 * Validates ICardRegister entities with CardRegisterRuleCollection's rules, which the constructor
 * adds once the base ValidationManager has the company file.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CardRegisterRuleCollection on ICardRegister.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICardRegister))]
    public class CardRegisterValidationManager : ValidationManager<ICardRegister>
    {
        public CardRegisterValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Nothing else is configured; the base class does the validating with these rules.
            AddBusinessRules(new CardRegisterRuleCollection().Rules);
        }
    }
}
