/*
 * Rules that check a tax payroll category before it is saved: its description must not belong to a
 * different category, and its account must be a liability account. Each rule takes the entity as
 * an object plus BusinessRuleArgs. On failure it writes a validation code into args.Result and
 * returns false; otherwise it returns true.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation;

public static class TaxPayrollCategoryValidation
{
	public static bool ValidateNameUnique(object businessObject, BusinessRuleArgs args)
	{
		ITaxPayrollCategory taxPayrollCategory = (ITaxPayrollCategory)businessObject;
		// The name lookup goes through the company file's repository. A match with the same Id is
		// the category itself, as when an existing one is saved again, so only a match with a
		// different Id fails.
		ITaxPayrollCategory taxPayrollCategoryByName = GetRepository(args.CompanyFile).GetTaxPayrollCategoryByName(args.DataSession, taxPayrollCategory.Description);
		if (taxPayrollCategoryByName != null && taxPayrollCategoryByName.Id != taxPayrollCategory.Id)
		{
			args.Result.Code = ValidationCodes.NonUniqueTaxPayrollCategoryName;
			return false;
		}
		return true;
	}

	public static bool IsLiabilityAccount(object businessObject, BusinessRuleArgs args)
	{
		ITaxPayrollCategory taxPayrollCategory = (ITaxPayrollCategory)businessObject;
		// A null AccountId is looked up as 0. When no account comes back, the rule fails with the
		// same code as an account that is not a liability.
		IAccount account = args.Context.GetObjectById<ISAPIAccountService, IAccount>(args.DataSession, taxPayrollCategory.AccountId ?? 0);
		if (account == null || account.AccountType != AccountType.Liability)
		{
			args.Result.Code = ValidationCodes.AccountIsNotLiability;
			return false;
		}
		return true;
	}

	private static ITaxPayrollCategoryRepository GetRepository(ICompanyFile companyFileArg)
	{
		// The factory is reached by casting to ISAPICompanyFile, and the result is cast to the
		// specific repository type that offers the by-name lookup.
		return (ITaxPayrollCategoryRepository)((ISAPICompanyFile)companyFileArg).RepositoryFactory.GetRepository<ISAPITaxPayrollCategory>();
	}
}
