/*
 * Single rule requiring a payment event's after-tax superannuation deduction line to reference an
 * existing payroll category of that kind. The lookup uses the data session cast to IUnitOfWork,
 * and a failure sets a category-specific code.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	public class EmployeePaymentEventSuperannuationDeductionAfterTaxLineValidation
	{
		public static bool ValidatePayrollCategoryExists(object entity, BusinessRuleArgs args)
		{
			if (!EntityValidation.EntityIdExists<Services.API.PayrollAU.Entities.ISAPISuperannuationDeductionAfterTaxPayrollCategory>(
				args.CompanyFile, (IUnitOfWork)args.DataSession, ((IEmployeePaymentEventSuperannuationDeductionAfterTaxLine)entity).SuperannuationDeductionAfterTaxPayrollCategoryId))
			{
				args.Result.Code = ValidationCodes.EmployeePaymentEventSuperannuationDeductionAfterTaxCategoryIdDoesNotExist;
				return false;
			}

			return true;
		}
	}
}
