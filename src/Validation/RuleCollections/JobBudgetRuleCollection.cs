namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using System;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// A rule collection for validating Job Budgets
    /// </summary>
    public class JobBudgetRuleCollection : RuleCollection<IJobBudget>
    {
        /// <summary>
        /// Rule Property - Account Id
        /// </summary>
        private const string PROPERTY_ACCOUNTID = "AccountId";

        /// <summary>
        /// Rule Property - Job Id
        /// </summary>
        private const string PROPERTY_JOBID = "JobId";

        /// <summary>
        /// Initializes a new instance of the <see cref="JobBudgetRuleCollection" /> class.
        /// </summary>
        public JobBudgetRuleCollection()
        {
            // Account Id
            this.Add(
                new BusinessRule(
                    CommonBusinessRules.ForeignKeyRequired,
                    Severity.Error,
                    PROPERTY_ACCOUNTID,
                    "Account is required."));

            // JobId
            this.Add(
                new BusinessRule(
                    CommonBusinessRules.ForeignKeyRequired,
                    Severity.Error,
                    PROPERTY_JOBID,
                    "Job is required."));

            // Account Id
            this.Add(
                new BusinessRule(
                    JobBudgetValidation.ValidationJobBudgetAccountIdChange,
                    Severity.Error,
                    PROPERTY_ACCOUNTID,
                    "Account can not be changed."));

            // Job Id
            this.Add(
                new BusinessRule(
                    JobBudgetValidation.ValidationJobBudgetJobIdChange,
                    Severity.Error,
                    PROPERTY_JOBID,
                    "Job can not be changed."));

            // Account Id Type
            this.Add(
                new BusinessRule(
                    JobBudgetValidation.ValidationJobBudgetAccountType,
                    Severity.Error,
                    PROPERTY_ACCOUNTID,
                    "Account type is invalid."));

            // Account Id Budget exists
            this.Add(
                new BusinessRule(
                    JobBudgetValidation.ValidationJobBudgetExists,
                    Severity.Error,
                    PROPERTY_ACCOUNTID,
                    "Job Budget exists."));

            // Job - must be detail
            this.Add(
                new BusinessRule(
                    JobBudgetValidation.ValidationJobBudgetMustBeJobDetail,
                    Severity.Error,
                    PROPERTY_JOBID,
                    "Only detail jobs can have budgets."));
        }
    }
}
