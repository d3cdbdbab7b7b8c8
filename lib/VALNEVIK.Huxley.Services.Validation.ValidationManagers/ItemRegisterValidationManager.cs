/*
 * Validates item registers; the attribute and the generic base both name IItemRegister, and one
 * rule collection is loaded during construction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of ItemRegisterRuleCollection on IItemRegister.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IItemRegister))]
    public class ItemRegisterValidationManager : ValidationManager<IItemRegister>
    {
        /// <summary>
        /// The base constructor takes companyFile and runs first.
        /// </summary>
        public ItemRegisterValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The rule collection takes no arguments and is recreated for every manager instance;
            // it is not kept after its Rules are read.
            AddBusinessRules(new ItemRegisterRuleCollection().Rules);
        }
    }
}
