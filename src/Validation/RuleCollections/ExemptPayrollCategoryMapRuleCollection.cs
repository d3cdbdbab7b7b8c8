/*
 * Gives the exempt payroll category map a rule collection whose constructor adds no rules, so it
 * contributes no checks.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class ExemptPayrollCategoryMapRuleCollection : RuleCollection<IExemptPayrollCategoryMap>
    {
        public ExemptPayrollCategoryMapRuleCollection()
        {
        }
    }
}
