/*
 * Sets up a ValidationManager for ICurrencyFormat, handing the company file to the base class and
 * then adding the Rules of a new rule collection.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CurrencyFormatRuleCollection on ICurrencyFormat.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICurrencyFormat))]
    public class CurrencyFormatValidationManager : ValidationManager<ICurrencyFormat>
    {
        /// <summary>
        /// The company file goes to the base constructor, which C# runs first.
        /// </summary>
        public CurrencyFormatValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules are added once per instance, from a fresh collection.
            AddBusinessRules(new CurrencyFormatRuleCollection().Rules);
        }
    }
}
