/*
 * Builds a ValidationManager typed to ICompanySettings: the constructor passes the company file to
 * the base class and then adds the Rules of a newly created rule collection.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CompanySettingsRuleCollection on ICompanySettings.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICompanySettings))]
    public class CompanySettingsValidationManager : ValidationManager<ICompanySettings>
    {
        /// <summary>
        /// The company file reaches the base constructor, which completes before any rule is added.
        /// </summary>
        public CompanySettingsValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh collection per manager instance; its Rules are added in one call.
            AddBusinessRules(new CompanySettingsRuleCollection().Rules);
        }
    }
}
