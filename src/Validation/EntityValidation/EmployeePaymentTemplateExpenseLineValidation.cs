/*
 * Two rules for a pay-template expense line, each using EntityValidation.EntityIdExists to confirm
 * that an id on the line names a stored record. ExpensePayrollCategoryId must name an expense
 * payroll category, and ExpenseAccountId must name an account. Each rule fails with its own code
 * in args.Result.Code.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class EmployeePaymentTemplateExpenseLineValidation
    {
        public static bool ValidatePayrollCategoryExists(object businessObject, BusinessRuleArgs args)
        {
            const ValidationCodes code = ValidationCodes.PayLineRecordedExpenseExists;

            IEmployeePaymentTemplateExpenseLine tempValue = (IEmployeePaymentTemplateExpenseLine) businessObject;

            if (!EntityValidation.EntityIdExists<ISAPIExpensePayrollCategory>(
                        args.CompanyFile,
                        args.DataSession as IUnitOfWork,
                        tempValue.ExpensePayrollCategoryId)
                )
            {
                args.Result.Code = code;
                return false;
            }

            return true;
        }

        public static bool ExpenseAccountExists(object businessObject, BusinessRuleArgs args)
        {
            const ValidationCodes code = ValidationCodes.PayLineExpenseAccountExists;

            IEmployeePaymentTemplateExpenseLine tempValue = (IEmployeePaymentTemplateExpenseLine) businessObject;

            // The account is found through the generic EntityIdExists with the company file, not
            // through the account service in the rule context that the financial-line rules use.
            if (!EntityValidation.EntityIdExists<ISAPIAccount>(
                        args.CompanyFile,
                        args.DataSession as IUnitOfWork,
                        tempValue.ExpenseAccountId)
                )
            {
                args.Result.Code = code;
                return false;
            }

            return true;
        }
    }
}
