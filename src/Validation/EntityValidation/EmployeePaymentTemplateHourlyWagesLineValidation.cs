/*
 * Fails a pay-template hourly wages line with PayLinePriorHourWagesPayCategoryExists when
 * EntityValidation.EntityIdExists finds no wages payroll category with its
 * HourlyWagesPayrollCategoryId.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class EmployeePaymentTemplateHourlyWagesLineValidation
    {
        public static bool ValidatePayrollCategoryExists(object businessObject, BusinessRuleArgs args)
        {
            const ValidationCodes code = ValidationCodes.PayLinePriorHourWagesPayCategoryExists;

            IEmployeePaymentTemplateHourlyWagesLine tempValue = (IEmployeePaymentTemplateHourlyWagesLine) businessObject;

            // The lookup uses args.CompanyFile and the session in args.DataSession. Because of the
            // as conversion, a session that is not an IUnitOfWork is passed as null.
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
    }
}
