/*
 * Loads the rules of TimeBillingLineRuleCollection into a ValidationManager for ITimeBillingLine
 * when constructed. The attribute and the generic argument name the same interface, so keep them
 * matched.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of TimeBillingLineRuleCollection on ITimeBillingLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ITimeBillingLine))]
    public class TimeBillingLineValidationManager : ValidationManager<ITimeBillingLine>
    {
        /// <summary>
        /// The company file is handed straight to the base constructor, which runs before the body.
        /// </summary>
        public TimeBillingLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules come from a collection built fresh per instance; the collection itself is not
            // kept.
            AddBusinessRules(new TimeBillingLineRuleCollection().Rules);
        }
    }
}
