/*
 * Validates jobs by adding one rule collection's rules when an instance is constructed.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of JobRuleCollection on IJob.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IJob))]
    public class JobValidationManager : ValidationManager<IJob>
    {
        /// <summary>
        /// companyFile is forwarded to the base constructor, which C# runs first.
        /// </summary>
        public JobValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The rule collection takes no arguments, and a new one is built per manager.
            AddBusinessRules(new JobRuleCollection().Rules);
        }
    }
}
