/*
 * Requires a user-defined after-tax superannuation deduction line in employee payroll details to
 * reference an existing payroll category of that kind. Unlike the hard casts elsewhere, the data
 * session is converted with "as", so a session of another type is passed on as null instead of
 * throwing.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	public static class EmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLineValidation
	{
		public static bool ValidateSuperannuationDeductionAfterTaxCategoryExists(object businessObject, BusinessRuleArgs args)
		{
			var line = (IEmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxLine) businessObject;

			if (
				!EntityValidation.EntityIdExists<Services.API.PayrollAU.Entities.ISAPISuperannuationDeductionAfterTaxPayrollCategory>(
					args.CompanyFile, args.DataSession as IUnitOfWork, line.SuperannuationDeductionAfterTaxPayrollCategoryId))
			{
				args.Result.Code = ValidationCodes.
					EmployeePayrollDetailsUserDefinedSuperannuationDeductionAfterTaxCategoryIdDoesNotExist;
				return false;
			}

			return true;
		}
	}
}
