/*
 * Rules for an employee payment event allocation. Each casts the object, tests one condition, and
 * on failure writes a code (and for the field rules a property name) into args.Result before
 * returning false. A percentage is capped at 100, banking details must be present, and the bank
 * number, ABA account number and account name must each be non-empty.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class EmployeePaymentEventAllocationValidation
    {
        public static bool ValidateMaximumPercentageAmount(object businessObject, BusinessRuleArgs args)
        {
            var validated = true;
            IEmployeePaymentEventAllocation entity = ((IEmployeePaymentEventAllocation)businessObject);
            // Only percentage allocations are bounded: 100 passes and anything above it fails,
            // while other allocation types may carry any amount here.
            if (entity.AllocationType == VALNEVIK.Huxley.API.Entities.AllocationType.Percentage && entity.AllocationAmount > 100)
            {
                args.Result.Code = ValidationCodes.EmployeePaymentAllocationExceedingMaximumAllowedPercentage;
                validated = false;
            }
            return validated;
        }

        public static bool ValidateBankingDetailsExist(object businessObject, BusinessRuleArgs args)
        {
            var validated = true;
            IEmployeePaymentEventAllocation entity = ((IEmployeePaymentEventAllocation)businessObject);
            // A missing BankingDetails fails here, while the three field rules below pass in that
            // case, so an absent details object is reported with this code rather than with field
            // codes.
            if (entity.BankingDetails == null)
            {
                args.Result.Code = ValidationCodes.EmployeePaymentAllocationBankingDetailsRequired;
                validated = false;
            }
            return validated;
        }

        public static bool BankingInformationRequiredBankNumber(object businessObject, BusinessRuleArgs args)
        {
            var validated = true;
            IEmployeePaymentEventAllocation entity = ((IEmployeePaymentEventAllocation)businessObject);
            // Returns true early so that a null BankingDetails is never dereferenced; its absence
            // is left to ValidateBankingDetailsExist.
            if (entity.BankingDetails == null)
            {
                return validated;
            }
            var result = args.Result;
            // IsNullOrEmpty treats null and "" as missing but lets a whitespace-only bank number
            // through.
            if (string.IsNullOrEmpty(entity.BankingDetails.BankNumber))
            {
                result.Code = ValidationCodes.AccountBankingInformationRequired;
                // All three field rules share AccountBankingInformationRequired, so PropertyName
                // is what tells a caller which field is blank.
                result.PropertyName = "BankNumber";
                validated = false;
            }
            return validated;
        }

        public static bool BankingInformationRequiredAbaAccountNumber(object businessObject, BusinessRuleArgs args)
        {
            var validated = true;
            IEmployeePaymentEventAllocation entity = ((IEmployeePaymentEventAllocation)businessObject);
            if (entity.BankingDetails == null)
            {
                return validated;
            }
            var result = args.Result;
            if (string.IsNullOrEmpty(entity.BankingDetails.ABAAccountNumber))
            {
                result.Code = ValidationCodes.AccountBankingInformationRequired;
                result.PropertyName = "ABAAccountNumber";
                validated = false;
            }
            return validated;
        }

        public static bool BankingInformationRequiredAccountName(object businessObject, BusinessRuleArgs args)
        {
            var validated = true;
            IEmployeePaymentEventAllocation entity = ((IEmployeePaymentEventAllocation)businessObject);
            if (entity.BankingDetails == null)
            {
                return validated;
            }
            var result = args.Result;
            if (string.IsNullOrEmpty(entity.BankingDetails.AccountName))
            {
                result.Code = ValidationCodes.AccountBankingInformationRequired;
                result.PropertyName = "AccountName";
                validated = false;
            }
            return validated;
        }
    }
}
