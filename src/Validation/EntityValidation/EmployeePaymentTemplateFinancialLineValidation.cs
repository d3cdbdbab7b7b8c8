/*
 * Three rules for a pay-template financial line. AccountExists and AccountIsPostable each fetch
 * the account for AccountId through the account service in the rule context. The first fails when
 * no account is found, the second when one is found but is not postable. JobAllocation requires at
 * least one job allocation on a nonzero amount when the preference to warn about unassigned jobs
 * is on.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class EmployeePaymentTemplateFinancialLineValidation
    {
        public static bool AccountExists(object businessObject, BusinessRuleArgs args)
        {
            const ValidationCodes code = ValidationCodes.PayLineExpenseAccountExists;

            IEmployeePaymentTemplateFinancialLine tempValue = (IEmployeePaymentTemplateFinancialLine) businessObject;

            // A null result from GetObjectById counts as a missing account and is reported with
            // PayLineExpenseAccountExists.
            IAccount tempAccount = args.Context.GetObjectById<ISAPIAccountService, IAccount>(args.DataSession, tempValue.AccountId);

            if (tempAccount == null)
            {
                args.Result.Code = code;
                return false;
            }

            return true;
        }

        public static bool AccountIsPostable(object businessObject, BusinessRuleArgs args)
        {
            const ValidationCodes code = ValidationCodes.PayLineAccountCanPost;

            IEmployeePaymentTemplateFinancialLine tempValue = (IEmployeePaymentTemplateFinancialLine) businessObject;

            IAccount tempAccount = args.Context.GetObjectById<ISAPIAccountService, IAccount>(args.DataSession, tempValue.AccountId);

            // A missing account is left to AccountExists, so this rule adds no second code for it.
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

        public static bool JobAllocation(object businessObject, BusinessRuleArgs args)
        {
            const ValidationCodes code = ValidationCodes.PayLineNoJobAssigned;

            IEmployeePaymentTemplateFinancialLine tempValue = (IEmployeePaymentTemplateFinancialLine) businessObject;

            // A zero amount needs no job whatever the preference. For example, 0.00 with an empty
            // allocation list passes, while 150.00 with an empty list fails when
            // WarnTransactionNoJobAssigned is on.
            if (tempValue.Amount.Value == decimal.Zero)
            {
                return true;
            }

            if ((args.Context.Preferences.WarnTransactionNoJobAssigned) && (tempValue.JobAllocationList.Count == 0))
            {
                args.Result.Code = code;
                return false;
            }

            return true;
        }
    }
}
