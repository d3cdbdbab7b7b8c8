/*
 * Requires the account of a pre-tax superannuation deduction category to be an existing liability
 * account, fetched through the validation context and the account service.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class SuperannuationDeductionBeforeTaxPayrollCategoryValidation
    {
        public static bool IsLiabilityAccount(object businessObject, BusinessRuleArgs args)
        {
            var superannuationFund = (ISuperannuationDeductionBeforeTaxPayrollCategory)businessObject;
            // A null AccountId is looked up as 0.
            var account = args.Context.GetObjectById<ISAPIAccountService, IAccount>(args.DataSession, superannuationFund.AccountId ?? 0);
            // A missing account and a non-liability account both fail with the same code.
            if (account == null || account.AccountType != AccountType.Liability)
            {
                args.Result.Code = ValidationCodes.IsLiablityAccountValidationFailure;
                return false;
            }

            return true;
        }
    }
}
