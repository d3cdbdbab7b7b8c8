/*
 * Business rules for job budgets. Each rule takes the object being validated and a
 * BusinessRuleArgs, and either returns true or sets e.Result.Code and returns false. The rules
 * check four things: no other budget shares the same job and account pair, the job and account of
 * a saved budget are not switched, the account is an income or expense kind, and the job is a
 * detail job rather than a header. An object that does not cast to the expected interface passes
 * every rule. The rules share no state.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Provides validation methods for the <see cref="JobBudget" /> entity.
    /// </summary>
    public static class JobBudgetValidation
    {
        /// <summary>
        /// Looks up a budget by its (JobId, AccountId) pair through the job budget service, and
        /// treats a match with a different Id as a duplicate. A match with the same Id is this
        /// budget, so re-saving a budget with its job and account unchanged passes.
        /// </summary>
        public static bool ValidationJobBudgetExists(object businessObject, BusinessRuleArgs e)
        {
            var jobBudget = businessObject as IJobBudget;
            if (jobBudget != null)
            {
                // The created service is cast to ISAPIJobBudgetService to reach the lookup by job
                // and account.
                var existingJobBudget = 
                    (e.CompanyFile.Application.CreateService<IJobBudgetService>(e.CompanyFile) as ISAPIJobBudgetService)
                    .GetJobBudgetByJobAndAccountId(jobBudget.JobId, jobBudget.AccountId);
                if (existingJobBudget != null && existingJobBudget.Id != jobBudget.Id)
                {
                    e.Result.Code = ValidationCodes.ValidationJobBudgetExists;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Applies only when both TrackJobId.Value and TrackAccountId.Value are non-null. It fails
        /// when the tracked account is not new and differs from the current AccountId, meaning an
        /// existing budget has been moved to another account.
        /// </summary>
        public static bool ValidationJobBudgetAccountIdChange(object businessObject, BusinessRuleArgs e)
        {
            var jobBudget = businessObject as ISAPIJobBudget;
            if (jobBudget != null && jobBudget.TrackJobId.Value != null 
                && jobBudget.TrackAccountId.Value != null && !jobBudget.TrackAccountId.Value.IsNew()
                && jobBudget.TrackAccountId.Value != jobBudget.AccountId)
            {
                e.Result.Code = ValidationCodes.JobBudgetAccountIdChanged;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts Income, OtherIncome, Expense, CostOfSales and OtherExpense accounts and fails
        /// for any other account type. If the account cannot be loaded, the rule passes.
        /// </summary>
        public static bool ValidationJobBudgetAccountType(object businessObject, BusinessRuleArgs e)
        {
            var jobBudget = businessObject as ISAPIJobBudget;
            if (jobBudget != null)
            {
                const AccountType incomeAccountType = AccountType.Income;
                const AccountType otherIncomeAccountType = AccountType.OtherIncome;
                const AccountType expenseAccountType = AccountType.Expense;
                const AccountType costOfSalesAccountType = AccountType.CostOfSales;
                const AccountType otherExpenseAccountType = AccountType.OtherExpense;

                var existingAccount = e.Context.GetObjectById<ISAPIAccountService, IAccount>(e.DataSession, jobBudget.AccountId);
                if (existingAccount != null && !(
                    existingAccount.AccountType == incomeAccountType 
                    || existingAccount.AccountType == otherIncomeAccountType 
                    || existingAccount.AccountType == expenseAccountType 
                    || existingAccount.AccountType == costOfSalesAccountType
                    || existingAccount.AccountType == otherExpenseAccountType
                    ))
                {
                    e.Result.Code = ValidationCodes.JobBudgetAccountMustBeIncomeOrExpenseType;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Follows the account rule, applied to the job: fails when the tracked job is present, not
        /// new, and differs from the current JobId.
        /// </summary>
        public static bool ValidationJobBudgetJobIdChange(object businessObject, BusinessRuleArgs e)
        {
            var jobBudget = businessObject as ISAPIJobBudget;
            if (jobBudget != null && jobBudget.TrackJobId.Value != null && jobBudget.TrackJobId.Value != null
                && !jobBudget.TrackJobId.Value.IsNew() && jobBudget.TrackJobId.Value != jobBudget.JobId)
            {
                e.Result.Code = ValidationCodes.JobBudgetJobIdChanged;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads the job by JobId and fails if it is a header job. If the job cannot be loaded, the
        /// rule passes.
        /// </summary>
        public static bool ValidationJobBudgetMustBeJobDetail(object businessObject, BusinessRuleArgs e)
        {
            var jobBudget = businessObject as ISAPIJobBudget;
            if (jobBudget != null)
            {
                var job = e.CompanyFile.Application.CreateService<IJobService>(e.CompanyFile).GetItemById(jobBudget.JobId);
                if (job != null && job.IsHeader)
                {
                    e.Result.Code = ValidationCodes.JobBudgetMustBeJobDetail;
                    return false;
                }
            }

            return true;
        }
    }
}
