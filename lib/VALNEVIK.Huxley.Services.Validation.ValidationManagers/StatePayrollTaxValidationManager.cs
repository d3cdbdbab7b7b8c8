/*
 * Loads the rules of StatePayrollTaxRuleCollection into a ValidationManager for IStatePayrollTax
 * when constructed. The attribute and the generic argument name the same interface, so they must
 * stay in step.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of StatePayrollTaxRuleCollection on IStatePayrollTax.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IStatePayrollTax))]
    public class StatePayrollTaxValidationManager : ValidationManager<IStatePayrollTax>
    {
        /// <summary>
        /// The company file goes only to the base constructor, which finishes before this body
        /// runs.
        /// </summary>
        public StatePayrollTaxValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules come from a rule collection built fresh for this instance; the collection
            // itself is not kept.
            AddBusinessRules(new StatePayrollTaxRuleCollection().Rules);
        }
    }
}
