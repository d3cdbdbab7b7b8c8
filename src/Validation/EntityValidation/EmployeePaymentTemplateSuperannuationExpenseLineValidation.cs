/*
 * Requires an employee payment template's superannuation expense line to reference an existing
 * superannuation expense payroll category. The class is internal and its single method is public
 * static. A missing category sets a template-expense-specific code.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	internal class EmployeePaymentTemplateSuperannuationExpenseLineValidation
	{
		public static bool ValidatePayrollCategoryExists(object entity, BusinessRuleArgs args)
		{
			if (!EntityValidation.EntityIdExists<Services.API.PayrollAU.Entities.ISAPISuperannuationExpensePayrollCategory>(
				args.CompanyFile, (IUnitOfWork)args.DataSession,
				((IEmployeePaymentTemplateSuperannuationExpenseLine)entity).SuperannuationExpensePayrollCategoryId))
			{
				args.Result.Code = ValidationCodes.EmployeePaymentTemplateSuperannuationExpenseCategoryIdDoesNotExist;
				return false;
			}

			return true;
		}
	}
}
