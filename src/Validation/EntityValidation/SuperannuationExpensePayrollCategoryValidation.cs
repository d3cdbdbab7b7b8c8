/*
 * Two rules for a superannuation expense payroll category, each fetching an account by id through
 * the validation context. The payable account must be a liability. The expense account must be an
 * expense or cost-of-sale account. A null id is looked up as 0, and a missing account fails the
 * same way as an account of the wrong type.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class SuperannuationExpensePayrollCategoryValidation
    {
        public static bool IsLiabilityAccount(object businessObject, BusinessRuleArgs args)
        {
            var superannuationPayable = (ISuperannuationExpensePayrollCategory)businessObject;
            var account = args.Context.GetObjectById<ISAPIAccountService, IAccount>(args.DataSession, superannuationPayable.AccountId ?? 0);
            if (account == null || account.AccountType != AccountType.Liability)
            {
                // This rule has its own code, separate from the shared liability code used by the
                // deduction categories.
                args.Result.Code = ValidationCodes.SuperannuationExpenseIsLiablityAccountValidationFailure;
                return false;
            }

            return true;
        }

        public static bool IsExpenseAccount(object businessObject, BusinessRuleArgs args)
        {
            var superannuationPayable = (ISuperannuationExpensePayrollCategory)businessObject;
            var account = args.Context.GetObjectById<ISAPIAccountService, IAccount>(args.DataSession, superannuationPayable.ExpenseAccountId ?? 0);
            // Both Expense and CostOfSale accounts are accepted; any other type, or no account,
            // fails.
            if (account == null || (account.AccountType != AccountType.Expense && account.AccountType != AccountType.CostOfSale))
            {
                args.Result.Code = ValidationCodes.IsExpenseAccountValidationFailure;
                return false;
            }

            return true;
        }
    }
}
