/*
 * Requires an employee payment template's before-tax superannuation deduction line to reference an
 * existing payroll category of that kind. The existence check uses the data session cast to
 * IUnitOfWork, and a missing category sets a code specific to template before-tax lines. The hard
 * casts throw on mismatched types.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	public class EmployeePaymentTemplateSuperannuationDeductionBeforeTaxLineValidation
	{
		public static bool ValidatePayrollCategoryExists(object entity, BusinessRuleArgs args)
		{
			if (!EntityValidation.EntityIdExists<Services.API.PayrollAU.Entities.ISAPISuperannuationDeductionBeforeTaxPayrollCategory>
                (args.CompanyFile, (IUnitOfWork)args.DataSession, 
                ((IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine)entity).SuperannuationDeductionBeforeTaxPayrollCategoryId))
			{
				args.Result.Code = ValidationCodes.EmployeePaymentTemplateSuperannuationDeductionBeforeTaxCategoryIdDoesNotExist;
				return false;
			}

			return true;
		}
	}
}
