/*
 * Two rules for a pay-event financial line, each looking up its AccountId through the account
 * service in the rule context. AccountExists fails when no account has that id. AccountIsPostable
 * fails when the account exists but is not postable. Each rule writes its own code to
 * args.Result.Code.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class EmployeePaymentEventFinancialLineValidation
    {
        public static bool AccountExists(object businessObject, BusinessRuleArgs args)
        {
            const ValidationCodes code = ValidationCodes.PaydayLineAccountExists;

            IEmployeePaymentEventFinancialLine tempValue = (IEmployeePaymentEventFinancialLine) businessObject;

            // ItemExists only answers whether the id is known, so no account object is fetched
            // here.
            if (!args.Context.ItemExists<ISAPIAccountService, IAccount>(args.DataSession, tempValue.AccountId))
            {
                args.Result.Code = code;
                return false;
            }

            return true;
        }

        public static bool AccountIsPostable(object businessObject, BusinessRuleArgs args)
        {
            const ValidationCodes code = ValidationCodes.PaydayLineAccountCanPost;

            IEmployeePaymentEventFinancialLine tempValue = (IEmployeePaymentEventFinancialLine) businessObject;

            IAccount tempAccount = args.Context.GetObjectById<ISAPIAccountService, IAccount>(args.DataSession, tempValue.AccountId);

            // A missing account passes here because AccountExists reports that case, so this rule
            // fails only for an account that is found with IsPostable false.
            if (tempAccount != null)
            {
                if (tempAccount.IsPostable == false)
                {
                    args.Result.Code = code;
                    return false;
                }
            }

            return true;
        }
    }
}
