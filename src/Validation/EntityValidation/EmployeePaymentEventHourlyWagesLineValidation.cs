/*
 * Rules for a pay-event hourly wages line that check its payroll category ids against stored
 * records through EntityValidation.EntityIdExists, passing the company file and the data session
 * as a unit of work. The wages category id is always checked, while the entitlement category id is
 * checked only when it is set.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.BusinessLayer.Core;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class EmployeePaymentEventHourlyWagesLineValidation
    {
        public static bool ValidatePayrollCategoryExists(object businessObject, BusinessRuleArgs args)
        {
            const ValidationCodes code = ValidationCodes.PaydayLinePriorHourWagesPayCategoryExists;

            IEmployeePaymentEventHourlyWagesLine tempValue = (IEmployeePaymentEventHourlyWagesLine) businessObject;

            // DataSession is converted with as, so a session that is not an IUnitOfWork reaches
            // EntityIdExists as null instead of throwing here.
            if (!EntityValidation.EntityIdExists<ISAPIWagesPayrollCategory>(
                        args.CompanyFile,
                        args.DataSession as IUnitOfWork,
                        tempValue.HourlyWagesPayrollCategoryId)
                )
            {
                args.Result.Code = code;
                return false;
            }

            return true;
        }

        public static bool ValidateEntitlementPayrollCategoryExists(object businessObject, BusinessRuleArgs args)
        {
            const ValidationCodes code = ValidationCodes.PaydayLinePriorHourWagesRecordedGainsExists;

            IEmployeePaymentEventHourlyWagesLine tempValue = (IEmployeePaymentEventHourlyWagesLine) businessObject;
            // A null entitlement id means none was chosen and passes; only a set id is cast to int
            // and looked up.
            if (tempValue.EntitlementPayrollCategoryId != null)
            {
                if (!EntityValidation.EntityIdExists<ISAPIEntitlementPayrollCategory>(
                            args.CompanyFile,
                            args.DataSession as IUnitOfWork,
                            (int) tempValue.EntitlementPayrollCategoryId)
                    )
                {
                    args.Result.Code = code;
                    return false;
                }
            }

            return true;
        }
    }
}
