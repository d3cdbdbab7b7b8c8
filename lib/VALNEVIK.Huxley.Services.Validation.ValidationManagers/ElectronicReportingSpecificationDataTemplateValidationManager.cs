using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of ElectronicReportingSpecificationDataTemplateRuleCollection on IElectronicReportingSpecificationDataTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IElectronicReportingSpecificationDataTemplate))]
    public class ElectronicReportingSpecificationDataTemplateValidationManager : ValidationManager<IElectronicReportingSpecificationDataTemplate>
    {
        public ElectronicReportingSpecificationDataTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            AddBusinessRules(new ElectronicReportingSpecificationDataTemplateRuleCollection().Rules);
        }
    }
}
