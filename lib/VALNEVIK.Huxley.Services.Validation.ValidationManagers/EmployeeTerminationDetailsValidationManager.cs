using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of EmployeeTerminationDetailsRuleCollection on IEmployeeTerminationDetails.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeeTerminationDetails))]
    public class EmployeeTerminationDetailsValidationManager : ValidationManager<IEmployeeTerminationDetails>
    {
        public EmployeeTerminationDetailsValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            AddBusinessRules(new EmployeeTerminationDetailsRuleCollection().Rules);
        }
    }
}
