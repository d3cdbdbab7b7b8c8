/*
 * Requires an employee payment template's after-tax superannuation deduction line to reference an
 * existing payroll category of that kind. The class is internal, but its method is public static
 * so it can be registered as a rule. The hard casts on the entity and the data session throw on
 * mismatched types.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	internal class EmployeePaymentTemplateSuperannuationDeductionAfterTaxLineValidation
	{
		public static bool ValidatePayrollCategoryExists(object entity, BusinessRuleArgs args)
		{
			if (!EntityValidation.EntityIdExists<Services.API.PayrollAU.Entities.ISAPISuperannuationDeductionAfterTaxPayrollCategory>
				(args.CompanyFile, (IUnitOfWork)args.DataSession,
				((IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine)entity).SuperannuationDeductionAfterTaxPayrollCategoryId))
			{
				args.Result.Code = ValidationCodes.EmployeePaymentTemplateSuperannuationDeductionAfterTaxCategoryIdDoesNotExist;
				return false;
			}

			return true;
		}
	}
}
