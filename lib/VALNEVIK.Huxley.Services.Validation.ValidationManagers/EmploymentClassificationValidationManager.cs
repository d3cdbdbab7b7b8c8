/*
 * Builds the validation manager for employment classifications, with one rule collection added
 * during construction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of EmploymentClassificationRuleCollection on IEmploymentClassification.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmploymentClassification))]
    public class EmploymentClassificationValidationManager : ValidationManager<IEmploymentClassification>
    {
        /// <summary>
        /// The base receives companyFile before this body runs.
        /// </summary>
        public EmploymentClassificationValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection is made without the company file, fresh for each instance.
            AddBusinessRules(new EmploymentClassificationRuleCollection().Rules);
        }
    }
}
