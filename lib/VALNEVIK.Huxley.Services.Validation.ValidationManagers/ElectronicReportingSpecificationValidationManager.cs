/*
 * Builds a ValidationManager typed to IElectronicReportingSpecification whose constructor hands
 * the company file to the base class and then adds the Rules of a new rule collection, with the
 * attribute tying it to that interface.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of ElectronicReportingSpecificationRuleCollection on IElectronicReportingSpecification.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IElectronicReportingSpecification))]
    public class ElectronicReportingSpecificationValidationManager : ValidationManager<IElectronicReportingSpecification>
    {
        /// <summary>
        /// By language rule the base constructor, with the company file, runs first.
        /// </summary>
        public ElectronicReportingSpecificationValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules are added once, during construction, from a fresh collection.
            AddBusinessRules(new ElectronicReportingSpecificationRuleCollection().Rules);
        }
    }
}
