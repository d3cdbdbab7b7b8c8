/*
 * Registers three error-level rules for a job balance: the account id must exist and be of a
 * supported type, and the job id must exist. Both account rules report against the same AccountId
 * name, so only their messages tell them apart.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.Core.Validation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// This class represents a rule collection for the <see cref="IJobBalance"/> business entity.
    /// </summary>
    public class JobBalanceRuleCollection : RuleCollection<IJobBalance>
    {
        private static readonly string PROPERTY_ACCOUNTID = ObjectDescriber.GetName<IJobBalance, int>(r => r.AccountId);
        private static readonly string PROPERTY_JOBID = ObjectDescriber.GetName<IJobBalance, int>(r => r.JobId);

        public JobBalanceRuleCollection()
        {
            Add(
                new BusinessRule(JobBalanceValidation.AccountIdExists, Severity.Error, PROPERTY_ACCOUNTID, "Account Id must exist", RuleType.None));
            // Shares PROPERTY_ACCOUNTID with the existence rule above, giving AccountId two
            // independent checks.
            Add(
                new BusinessRule(JobBalanceValidation.CheckAccountType, Severity.Error, PROPERTY_ACCOUNTID, "Account type is not supported.", RuleType.None));
            Add(
                new BusinessRule(JobBalanceValidation.JobIdExists, Severity.Error, PROPERTY_JOBID, "Job Id must exist", RuleType.None));
        }
    }
}
