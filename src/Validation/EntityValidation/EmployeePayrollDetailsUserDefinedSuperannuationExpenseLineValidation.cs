/*
 * Requires a user-defined superannuation expense line in employee payroll details to reference an
 * existing superannuation expense payroll category. The data session is converted with "as", so a
 * mismatched session type is passed as null rather than raising a cast exception.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	public static class EmployeePayrollDetailsUserDefinedSuperannuationExpenseLineValidation
	{
		public static bool ValidateSuperannuationExpenseCategoryExists(object businessObject, BusinessRuleArgs args)
		{
			var line = (IEmployeePayrollDetailsUserDefinedSuperannuationExpenseLine)businessObject;

			if (!EntityValidation.EntityIdExists<Services.API.PayrollAU.Entities.ISAPISuperannuationExpensePayrollCategory>(args.CompanyFile, args.DataSession as IUnitOfWork, line.SuperannuationExpensePayrollCategoryId))
			{
				args.Result.Code = ValidationCodes.EmployeePayrollDetailsUserDefinedSuperannuationExpenseCategoryIdDoesNotExist;
				return false;
			}

			return true;
		}
	}
}
