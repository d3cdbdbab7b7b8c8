/*
 * The attribute keys this manager to IReferralSource. It adds a single rule set to the
 * ValidationManager base.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of ReferralSourceRuleCollection on IReferralSource.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IReferralSource))]
    public class ReferralSourceValidationManager : ValidationManager<IReferralSource>
    {
        /// <summary>
        /// The base receives the company file, and its constructor completes before the body.
        /// </summary>
        public ReferralSourceValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance makes a fresh collection and hands only its Rules on. The collection
            // itself is not kept.
            AddBusinessRules(new ReferralSourceRuleCollection().Rules);
        }
    }
}
