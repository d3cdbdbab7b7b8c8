/*
 * Declares an empty rule collection for IElectronicReportingSpecification; its constructor adds no
 * rules.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class ElectronicReportingSpecificationRuleCollection : RuleCollection<IElectronicReportingSpecification>
    {
        public ElectronicReportingSpecificationRuleCollection()
        {
        }
    }
}
