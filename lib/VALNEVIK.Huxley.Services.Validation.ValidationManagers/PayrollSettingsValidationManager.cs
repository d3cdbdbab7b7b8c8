using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the payroll settings rules; while a payroll year is being closed, without the payer number check.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPayrollSettings))]
    public class PayrollSettingsValidationManager : ValidationManager<IPayrollSettings>
    {
        public PayrollSettingsValidationManager(ICompanyFile companyFile)
            : this(companyFile, false)
        {
        }

        public PayrollSettingsValidationManager(ICompanyFile companyFile, bool isCloseAYearPairollFlow)
            : base(companyFile)
        {
            AddBusinessRules(new PayrollSettingsRuleCollection(isCloseAYearPairollFlow).Rules);
        }
    }
}
