using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of EmployeePayAllocationRuleCollection on IEmployeePayAllocation.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePayAllocation))]
    public class EmployeePayAllocationValidationManager : ValidationManager<IEmployeePayAllocation>
    {
        public EmployeePayAllocationValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            AddBusinessRules(new EmployeePayAllocationRuleCollection().Rules);
        }
    }
}
