/*
 * Sets up the validation rules for a job register entry with the same three checks as the job
 * balance collection, but bound to JobRegisterValidation: the account id must exist and be of a
 * supported type, and the job id must exist.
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
    /// This class represents a rule collection for the <see cref="IJobRegister"/> business entity.
    /// </summary>
    public class JobRegisterRuleCollection : RuleCollection<IJobRegister>
    {
        private static readonly string PROPERTY_ACCOUNTID = ObjectDescriber.GetName<IJobRegister, int>(r => r.AccountId);
        private static readonly string PROPERTY_JOBID = ObjectDescriber.GetName<IJobRegister, int>(r => r.JobId);

        public JobRegisterRuleCollection()
        {
            Add(
                new BusinessRule(JobRegisterValidation.AccountIdExists, Severity.Error, PROPERTY_ACCOUNTID, "Account Id must exist", RuleType.None));
            // Reports against the same AccountId name as the existence rule, so both kinds of
            // failure land on the AccountId field.
            Add(
                new BusinessRule(JobRegisterValidation.CheckAccountType, Severity.Error, PROPERTY_ACCOUNTID, "Account type is not supported.", RuleType.None));
            Add(
                new BusinessRule(JobRegisterValidation.JobIdExists, Severity.Error, PROPERTY_JOBID, "Job Id must exist", RuleType.None));
        }
    }
}
