/*
 * Fails a pay-template deduction line with PayLineDeductionPayCategoryExists when
 * EntityValidation.EntityIdExists finds no deduction payroll category with its
 * DeductionPayrollCategoryId.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class EmployeePaymentTemplateDeductionLineValidation
    {
        public static bool ValidatePayrollCategoryExists(object businessObject, BusinessRuleArgs args)
        {
            const ValidationCodes code = ValidationCodes.PayLineDeductionPayCategoryExists;

            IEmployeePaymentTemplateDeductionLine tempValue = (IEmployeePaymentTemplateDeductionLine) businessObject;

            // The lookup uses args.CompanyFile and the session in args.DataSession. Because of the
            // as conversion, a session that is not an IUnitOfWork is passed as null.
            if (!EntityValidation.EntityIdExists<ISAPIDeductionPayrollCategory>(
                        args.CompanyFile,
                        args.DataSession as IUnitOfWork,
                        tempValue.DeductionPayrollCategoryId)
                )
            {
                args.Result.Code = code;
                return false;
            }

            return true;
        }
    }
}
