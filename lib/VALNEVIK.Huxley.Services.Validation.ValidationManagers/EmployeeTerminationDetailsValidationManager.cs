/*
 * Builds the validation manager for employee termination details from the rules of a single
 * collection added when the manager is constructed.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.Validation;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of EmployeeTerminationDetailsRuleCollection on IEmployeeTerminationDetails.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeeTerminationDetails))]
    public class EmployeeTerminationDetailsValidationManager : ValidationManager<IEmployeeTerminationDetails>
    {
        /// <summary>
        /// The base constructor gets companyFile and completes before any rules are added.
        /// </summary>
        public EmployeeTerminationDetailsValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection is created with no arguments, and only its Rules are kept after this
            // line.
            AddBusinessRules(new EmployeeTerminationDetailsRuleCollection().Rules);
        }
    }
}
