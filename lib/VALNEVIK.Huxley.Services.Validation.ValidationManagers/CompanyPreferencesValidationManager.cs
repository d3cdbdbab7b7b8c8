/*
 * Creates a ValidationManager bound to ICompanyPreferences whose constructor hands the company
 * file to the base class and then adds the Rules of a new rule collection.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CompanyPreferencesRuleCollection on ICompanyPreferences.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICompanyPreferences))]
    public class CompanyPreferencesValidationManager : ValidationManager<ICompanyPreferences>
    {
        /// <summary>
        /// By language rule the base constructor, given the company file, runs before this body.
        /// </summary>
        public CompanyPreferencesValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules are added once, here, from a collection made just for this manager.
            AddBusinessRules(new CompanyPreferencesRuleCollection().Rules);
        }
    }
}
