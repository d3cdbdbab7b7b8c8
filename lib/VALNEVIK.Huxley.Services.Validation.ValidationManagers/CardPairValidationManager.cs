/*
 * Creates the ICardPair validator: the base is constructed with the company file, and then the
 * rules of CardPairRuleCollection are added.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CardPairRuleCollection on ICardPair.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICardPair))]
    public class CardPairValidationManager : ValidationManager<ICardPair>
    {
        public CardPairValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh CardPairRuleCollection is made for every manager instance, so instances
            // share no collection object.
            AddBusinessRules(new CardPairRuleCollection().Rules);
        }
    }
}
