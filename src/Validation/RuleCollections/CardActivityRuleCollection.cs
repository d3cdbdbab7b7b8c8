/*
 * Declares the rule collection for ICardActivity; its constructor registers no rules, so the
 * collection starts empty.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class CardActivityRuleCollection : RuleCollection<ICardActivity>
    {
        private const string PROPERTY_YEAR_INDEX = "YearIndex";
        
        public CardActivityRuleCollection()
        {
        }
    }
}
