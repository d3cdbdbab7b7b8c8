/*
 * Prepares a ValidationManager for ICustomListValue: construction passes the company file to the
 * base class and then adds the Rules of a new rule collection, while the attribute records the
 * interface this manager is registered for.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CustomListValueRuleCollection on ICustomListValue.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICustomListValue))]
    public class CustomListValueValidationManager : ValidationManager<ICustomListValue>
    {
        /// <summary>
        /// The company file goes to the base constructor, which runs ahead of the body below.
        /// </summary>
        public CustomListValueValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh collection per manager instance; all its Rules are added in this one call
            // during construction.
            AddBusinessRules(new CustomListValueRuleCollection().Rules);
        }
    }
}
