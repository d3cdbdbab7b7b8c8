using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of EmployeePaymentEventAllocationRuleCollection on IEmployeePaymentEventAllocation.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEmployeePaymentEventAllocation))]
    public class EmployeePaymentEventAllocationValidationManager : ValidationManager<IEmployeePaymentEventAllocation>
    {
        public EmployeePaymentEventAllocationValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            AddBusinessRules(new EmployeePaymentEventAllocationRuleCollection().Rules);
        }
    }
}
