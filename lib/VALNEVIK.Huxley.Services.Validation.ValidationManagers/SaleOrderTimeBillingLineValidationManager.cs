/*
 * Validates time billing lines on sale orders. The company file goes to the generic base manager,
 * and the time billing rules added here are what it applies.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleOrderTimeBillingLineRuleCollection on ISaleOrderTimeBillingLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleOrderTimeBillingLine))]
    public class SaleOrderTimeBillingLineValidationManager : ValidationManager<ISaleOrderTimeBillingLine>
    {
        public SaleOrderTimeBillingLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection is built and not stored; only its rules are passed on.
            AddBusinessRules(new SaleOrderTimeBillingLineRuleCollection().Rules);
        }
    }
}
