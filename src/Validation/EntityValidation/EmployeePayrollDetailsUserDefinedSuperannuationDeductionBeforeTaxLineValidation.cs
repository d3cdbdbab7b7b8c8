/*
 * Requires a user-defined before-tax superannuation deduction line in employee payroll details to
 * reference an existing payroll category of that kind. The data session is converted with "as", so
 * a session of another type reaches EntityIdExists as null rather than throwing, while the hard
 * cast on the line itself still throws.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	public static class EmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLineValidation
	{
		public static bool ValidateSuperannuationDeductionBeforeTaxCategoryExists(object businessObject, BusinessRuleArgs args)
		{
			var line = (IEmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxLine)businessObject;

			if (
				!EntityValidation.EntityIdExists<Services.API.PayrollAU.Entities.ISAPISuperannuationDeductionBeforeTaxPayrollCategory>(
					args.CompanyFile, args.DataSession as IUnitOfWork, line.SuperannuationDeductionBeforeTaxPayrollCategoryId))
			{
				args.Result.Code = ValidationCodes.
					EmployeePayrollDetailsUserDefinedSuperannuationDeductionBeforeTaxCategoryIdDoesNotExist;
				return false;
			}

			return true;
		}
	}
}
