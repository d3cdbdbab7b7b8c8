/*
 * Fails a pay-template entitlement line with PayLineRecordedGainExists when
 * EntityValidation.EntityIdExists finds no entitlement payroll category with its
 * EntitlementPayrollCategoryId.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class EmployeePaymentTemplateEntitlementLineValidation
    {
        public static bool ValidatePayrollCategoryExists(object businessObject, BusinessRuleArgs args)
        {
            const ValidationCodes code = ValidationCodes.PayLineRecordedGainExists;

            IEmployeePaymentTemplateEntitlementLine tempValue = (IEmployeePaymentTemplateEntitlementLine) businessObject;

            // Unlike the pay-event hourly wages rule, this entitlement id is checked with no null
            // test, so every entitlement line must name a category.
            if (!EntityValidation.EntityIdExists<ISAPIEntitlementPayrollCategory>(
                        args.CompanyFile,
                        args.DataSession as IUnitOfWork,
                        tempValue.EntitlementPayrollCategoryId)
                )
            {
                args.Result.Code = code;
                return false;
            }

            return true;
        }
    }
}
