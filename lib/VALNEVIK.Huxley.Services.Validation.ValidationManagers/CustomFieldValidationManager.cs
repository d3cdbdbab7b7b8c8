/*
 * Builds a ValidationManager typed to ICustomField whose constructor passes the company file to
 * the base class and then adds the Rules of a fresh rule collection.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CustomFieldRuleCollection on ICustomField.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICustomField))]
    public class CustomFieldValidationManager : ValidationManager<ICustomField>
    {
        /// <summary>
        /// The base constructor receives the company file before the rules below are added.
        /// </summary>
        public CustomFieldValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance creates its own collection and adds its Rules once.
            AddBusinessRules(new CustomFieldRuleCollection().Rules);
        }
    }
}
