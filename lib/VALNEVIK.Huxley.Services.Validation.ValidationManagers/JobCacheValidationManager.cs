/*
 * Validates job cache entities; the registered interface matches the generic argument, and rules
 * are added only in the constructor.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of JobCacheRuleCollection on IJobCache.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IJobCache))]
    public class JobCacheValidationManager : ValidationManager<IJobCache>
    {
        /// <summary>
        /// Passes companyFile to the base class.
        /// </summary>
        public JobCacheValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new JobCacheRuleCollection built with no arguments supplies the rules; only its
            // Rules value outlives this call.
            AddBusinessRules(new JobCacheRuleCollection().Rules);
        }
    }
}
