/*
 * Validates NZ GST return options by loading one rule collection when constructed; the interface
 * named in the registration attribute is the same one the generic base is closed over, so the
 * registration and the manager refer to one entity type.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.MultipleRuleValidations;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of NZGSTReturnOptionsRuleCollection on INZGSTReturnOptions.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(INZGSTReturnOptions))]
    public class NZGSTReturnOptionsValidationManager : ValidationManager<INZGSTReturnOptions>
    {
        /// <summary>
        /// companyFile is forwarded unchanged to the base constructor, which completes before the
        /// rules are added, and this class keeps no fields of its own.
        /// </summary>
        public NZGSTReturnOptionsValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh NZGSTReturnOptionsRuleCollection is created with no arguments for every
            // manager instance, so the company file does not shape its rules; only the Rules value
            // is handed to the inherited AddBusinessRules.
            AddBusinessRules(new NZGSTReturnOptionsRuleCollection().Rules);
        }
    }
}
