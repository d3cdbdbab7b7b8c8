/*
 * Validates exempt payroll category maps: the type in the registration attribute matches the
 * generic argument, and the constructor loads a single rule collection.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of ExemptPayrollCategoryMapRuleCollection on IExemptPayrollCategoryMap.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IExemptPayrollCategoryMap))]
    public class ExemptPayrollCategoryMapValidationManager : ValidationManager<IExemptPayrollCategoryMap>
    {
        /// <summary>
        /// The company file goes straight to the base class, and C# runs that base constructor
        /// before the body below.
        /// </summary>
        public ExemptPayrollCategoryMapValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each manager instance builds its own new rule collection; only its Rules value is
            // handed on, and the collection object is not kept in a field.
            AddBusinessRules(new ExemptPayrollCategoryMapRuleCollection().Rules);
        }
    }
}
