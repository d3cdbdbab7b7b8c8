/*
 * Validates item custom field values by adding one rule collection during construction, under a
 * registration that names the same interface as the generic base.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of ItemCustomFieldValueRuleCollection on IItemCustomFieldValue.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IItemCustomFieldValue))]
    public class ItemCustomFieldValueValidationManager : ValidationManager<IItemCustomFieldValue>
    {
        /// <summary>
        /// Forwards companyFile to the base constructor; this class holds no state.
        /// </summary>
        public ItemCustomFieldValueValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The rule collection gets no arguments, so companyFile does not affect its rules, and
            // only its Rules value is kept past this call.
            AddBusinessRules(new ItemCustomFieldValueRuleCollection().Rules);
        }
    }
}
