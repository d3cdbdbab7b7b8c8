/*
 * Rules for an employee payment template allocation that check the same conditions as the event
 * allocation rules: a percentage cap of 100, required banking details, and three non-empty banking
 * fields. Unlike those rules, they write no PropertyName, and each failure is told apart only by
 * its code. The bank number check uses a generic banking code, while the other two fields have
 * template-specific codes.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class EmployeePaymentTemplateAllocationValidation
    {
        public static bool ValidateMaximumPercentageAmount(object businessObject, BusinessRuleArgs args)
        {
            var validated = true;
            IEmployeePaymentTemplateAllocation entity = ((IEmployeePaymentTemplateAllocation)businessObject);
            // A value of exactly 100 passes; only percentage allocations above 100 fail, and other
            // allocation types are not bounded.
            if (entity.AllocationType == VALNEVIK.Huxley.API.Entities.AllocationType.Percentage && entity.AllocationAmount > 100)
            {
                args.Result.Code = ValidationCodes.InvalidMaximumPercentageAmount;
                validated = false;
            }
            return validated;
        }

        public static bool ValidateBankingDetailsExist(object businessObject, BusinessRuleArgs args)
        {
            var validated = true;
            IEmployeePaymentTemplateAllocation entity = ((IEmployeePaymentTemplateAllocation)businessObject);
            // A null BankingDetails fails here and is passed over by the three field rules, which
            // return true early rather than dereference it.
            if (entity.BankingDetails == null)
            {
                args.Result.Code = ValidationCodes.BankingDetailsRequired;
                validated = false;
            }
            return validated;
        }

        public static bool BankingInformationRequiredBankNumber(object businessObject, BusinessRuleArgs args)
        {
            var validated = true;
            IEmployeePaymentTemplateAllocation entity = ((IEmployeePaymentTemplateAllocation)businessObject);
            if (entity.BankingDetails == null)
            {
                return validated;
            }
            var result = args.Result;
            // A whitespace-only bank number counts as non-empty to IsNullOrEmpty and passes.
            if (string.IsNullOrEmpty(entity.BankingDetails.BankNumber))
            {
                result.Code = ValidationCodes.BankingInformationRequired;
                validated = false;
            }
            return validated;
        }

        public static bool BankingInformationRequiredAbaAccountNumber(object businessObject, BusinessRuleArgs args)
        {
            var validated = true;
            IEmployeePaymentTemplateAllocation entity = ((IEmployeePaymentTemplateAllocation)businessObject);
            if (entity.BankingDetails == null)
            {
                return validated;
            }
            var result = args.Result;
            if (string.IsNullOrEmpty(entity.BankingDetails.ABAAccountNumber))
            {
                // This code and the account name code below name the field themselves, since
                // result.PropertyName is not written by these rules.
                result.Code = ValidationCodes.EmployeePaymentTemplateAllocationAbaAccountNumberRequired;
                validated = false;
            }
            return validated;
        }

        public static bool BankingInformationRequiredAccountName(object businessObject, BusinessRuleArgs args)
        {
            var validated = true;
            IEmployeePaymentTemplateAllocation entity = ((IEmployeePaymentTemplateAllocation)businessObject);
            if (entity.BankingDetails == null)
            {
                return validated;
            }
            var result = args.Result;
            if (string.IsNullOrEmpty(entity.BankingDetails.AccountName))
            {
                result.Code = ValidationCodes.EmployeePaymentTemplateAllocationAccountNameRequired;
                validated = false;
            }
            return validated;
        }
    }
}
