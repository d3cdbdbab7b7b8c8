/*
 * Static business-rule predicates for wage payroll categories, each taking the object being
 * validated and a BusinessRuleArgs and returning true when its rule holds, or setting
 * args.Result.Code and returning false. Several rules load the stored copy of the category by Id
 * through args.Context. They then block a change to wage type, pay rate, multiplier or fixed
 * hourly rate once the employee payroll details service reports a reference to the category. Other
 * rules query the repository that GetRepository resolves for name uniqueness, exemption category
 * types and back-fill years already used. The STP rules tie StpCategory, Stp2Category and
 * BackFillYear together: a back-payment STP2 category needs a back-fill year from 2000 to 2099
 * that no other such category uses and that cannot change once stored.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class HourlyWagesPayrollCategoryValidation
    {
        /// <summary>
        /// Resolves the repository through the company file's repository factory and casts it to
        /// IWagesPayrollCategoryRepository, which exposes the name, exemption and STP2 queries the
        /// rules below call.
        /// </summary>
        private static IWagesPayrollCategoryRepository GetRepository(VALNEVIK.Huxley.API.Core.ICompanyFile companyFileArg)
        {
            return (IWagesPayrollCategoryRepository)
                (companyFileArg as ISAPICompanyFile).RepositoryFactory.GetRepository<ISAPIWagesPayrollCategory>();
        }

        public static bool ValidateNameUnique(object businessObject, BusinessRuleArgs args)
        {
            IWagesPayrollCategory wagePayrollCategory = (IWagesPayrollCategory)businessObject;

            IWagesPayrollCategory wagePayrollCategoryFromDb =
                GetRepository(args.CompanyFile).GetWagesPayrollCategoryByName(args.DataSession, wagePayrollCategory.Description);

            // A match with the same Id is this category being re-saved under its own description,
            // so it passes; only a different record fails. For example, saving Id 7 as "Overtime"
            // fails when Id 3 already holds that description.
            if (wagePayrollCategoryFromDb != null && wagePayrollCategoryFromDb.Id != wagePayrollCategory.Id)
            {
                args.Result.Code = ValidationCodes.HourlyWagesCategoryDescriptionMustBeUnique;
                return false;
            }
            return true;
        }

        public static bool ValidateExemptListAreValidTaxCategory(object businessObject, BusinessRuleArgs args)
        {
            var wagePayrollCategory = (IWagesPayrollCategory)businessObject;

            var repository = GetRepository(args.CompanyFile);
            // Only exemptions typed Tax are gathered here; Deduction entries are checked by the
            // next rule. An empty list is still passed on, so the result for no tax exemptions is
            // whatever the repository returns.
            IList<int> exemptCategoryIds =
                wagePayrollCategory.ExemptPayrollCategories
                    .Where(e => e.PayrollCategoryTypeEnum == WagesExemptPayrollCategoryType.Tax)
                    .Select(e => e.PayrollCategoryId).ToList();

            bool exemptionsAreValidType =
                repository.ExemptionsAreTaxCategoryType(args.DataSession, exemptCategoryIds);
            if (!exemptionsAreValidType)
            {
                args.Result.Code = ValidationCodes.HourlyWageCategoryExemptionsNotTaxCategories;
                return false;
            }

            return true;
        }

        public static bool ValidateExemptListAreValidDeductionCategory(object businessObject, BusinessRuleArgs args)
        {
            var wagePayrollCategory = (IWagesPayrollCategory)businessObject;

            var repository = GetRepository(args.CompanyFile);
            // Same shape as the tax rule, but it filters Deduction entries and asks the repository
            // to check them as deduction categories.
            IList<int> exemptCategoryIds =
                wagePayrollCategory.ExemptPayrollCategories
                    .Where(e => e.PayrollCategoryTypeEnum == WagesExemptPayrollCategoryType.Deduction)
                    .Select(e => e.PayrollCategoryId).ToList();

            bool exemptionsAreValidType =
                repository.ExemptionsAreDeductionCategoryType(args.DataSession, exemptCategoryIds);
            if (!exemptionsAreValidType)
            {
                args.Result.Code = ValidationCodes.HourlyWageCategoryExemptionsNotTaxCategories;
                return false;
            }

            return true;
        }

        public static bool IsExpenseAccount(object businessObject, BusinessRuleArgs args)
        {
            IWagesPayrollCategory wagePayrollCategory = (IWagesPayrollCategory)businessObject;

            // A category with no account passes. An AccountId that loads no account also passes,
            // because only a found account of another type fails.
            if (wagePayrollCategory.AccountId.HasValue)
            {
                var account = args.Context.GetObjectById<ISAPIAccountService, IAccount>(args.DataSession, wagePayrollCategory.AccountId.Value);

                // Expense and CostOfSales are the only account types accepted.
                if (account != null && (account.AccountType != AccountType.Expense && account.AccountType != AccountType.CostOfSales))
                {
                    args.Result.Code = ValidationCodes.AccountIdNotForExpenseAccountOrCostOfSales;
                    return false;
                }
            }

            return true;
        }

        public static bool WageBasisLinkedToEmployee(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var unitOfWork = (IUnitOfWork)args.DataSession;

            var wagePayrollCategory = (IWagesPayrollCategory)businessObject;
            var employeePayrollDetailsService = (ISAPIEmployeePayrollDetailsService)companyFile.Application.CreateService<IEmployeePayrollDetailsService>(companyFile);
            // When no stored copy is found, the condition below is false and the rule passes.
            var currentWagePayrollCategory = args.Context.GetObjectById<ISAPIWagesPayrollCategoryService, IWagesPayrollCategory>(args.DataSession, wagePayrollCategory.Id);

            // Fails only when all three hold: a stored copy exists, its wage type differs from the
            // incoming one, and an employee's payroll details reference this category.
            // Short-circuiting means the reference lookup runs only after a real change is seen.
            if (currentWagePayrollCategory != null && currentWagePayrollCategory.WageType != wagePayrollCategory.WageType &&
                employeePayrollDetailsService.HasReferenceToWagesPayrollCategory(unitOfWork, wagePayrollCategory.Id))
            {
                args.Result.Code = ValidationCodes.CannotChangeWageBasisBecauseLinkedToEmployee;
                return false;
            }

            return true;
        }

        public static bool PayRateLinkedToEmployeeWarning(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var unitOfWork = (IUnitOfWork)args.DataSession;

            var wagePayrollCategory = (IWagesPayrollCategory)businessObject;
            var employeePayrollDetailsService = (ISAPIEmployeePayrollDetailsService)companyFile.Application.CreateService<IEmployeePayrollDetailsService>(companyFile);
            var currentWagePayrollCategory = args.Context.GetObjectById<ISAPIWagesPayrollCategoryService, IWagesPayrollCategory>(args.DataSession, wagePayrollCategory.Id);

            // Same pattern as the wage basis rule, applied to PayRate; it returns false and sets a
            // code just as the other rules do.
            if (currentWagePayrollCategory != null && currentWagePayrollCategory.PayRate != wagePayrollCategory.PayRate &&
                employeePayrollDetailsService.HasReferenceToWagesPayrollCategory(unitOfWork, wagePayrollCategory.Id))
            {
                args.Result.Code = ValidationCodes.CannotChangePayRateBecauseLinkedToEmployee;
                return false;
            }

            return true;
        }

        public static bool PayRateMultiplierLinkedToEmployeeWarning(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var unitOfWork = (IUnitOfWork)args.DataSession;

            var wagePayrollCategory = (IWagesPayrollCategory)businessObject;
            var employeePayrollDetailsService = (ISAPIEmployeePayrollDetailsService)companyFile.Application.CreateService<IEmployeePayrollDetailsService>(companyFile);
            var currentWagePayrollCategory = args.Context.GetObjectById<ISAPIWagesPayrollCategoryService, IWagesPayrollCategory>(args.DataSession, wagePayrollCategory.Id);

            // Compares PayRateMultiplier and reports the same code as the pay rate rule.
            if (currentWagePayrollCategory != null && currentWagePayrollCategory.PayRateMultiplier != wagePayrollCategory.PayRateMultiplier &&
                employeePayrollDetailsService.HasReferenceToWagesPayrollCategory(unitOfWork, wagePayrollCategory.Id))
            {
                args.Result.Code = ValidationCodes.CannotChangePayRateBecauseLinkedToEmployee;
                return false;
            }

            return true;
        }

        public static bool FixedPayRateLinkedToEmployeeWarning(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var unitOfWork = (IUnitOfWork)args.DataSession;

            var wagePayrollCategory = (IWagesPayrollCategory)businessObject;
            var employeePayrollDetailsService = (ISAPIEmployeePayrollDetailsService)companyFile.Application.CreateService<IEmployeePayrollDetailsService>(companyFile);
            var currentWagePayrollCategory = args.Context.GetObjectById<ISAPIWagesPayrollCategoryService, IWagesPayrollCategory>(args.DataSession, wagePayrollCategory.Id);

            // Compares FixedHourlyPayRate and also reports the pay rate code.
            if (currentWagePayrollCategory != null &&
                currentWagePayrollCategory.FixedHourlyPayRate != wagePayrollCategory.FixedHourlyPayRate &&
                employeePayrollDetailsService.HasReferenceToWagesPayrollCategory(unitOfWork,
                    wagePayrollCategory.Id))
            {
                args.Result.Code = ValidationCodes.CannotChangePayRateBecauseLinkedToEmployee;
                return false;
            }

            return true;
        }

        public static bool IsBackFillYearValid(object businessObject, BusinessRuleArgs args)
        {
            var wagePayrollCategory = (IWagesPayrollCategory)businessObject;

            // Only categories whose Stp2Category is the back-payment category need a back-fill
            // year; every other category passes.
            if (wagePayrollCategory.Stp2Category != STPCategory.NonIndividualNonBusinessPaymentsAndBackPaymentOfSalaryOrWages)
            {
                return true;
            }

            if (!wagePayrollCategory.BackFillYear.HasValue)
            {
                args.Result.Code = ValidationCodes.BackFillYearCannotBeNullWhenStp2CategoryIsNonIndividualNonBusinessPaymentsAndBackPaymentOfSalaryOrWages;
                return false;
            }

            return true;
        }

        public static bool IsValidStpLumpSumECategory(object businessObject, BusinessRuleArgs args)
        {
            var wagePayrollCategory = (IWagesPayrollCategory)businessObject;

            // When StpCategory is the back-payment category, Stp2Category must be one of three
            // values: back-payment, AmountsDifficultToDetermine or LumpSumECategoryAsYouGoIncome.
            if (wagePayrollCategory.StpCategory == STPCategory.NonIndividualNonBusinessPaymentsAndBackPaymentOfSalaryOrWages
                && wagePayrollCategory.Stp2Category != STPCategory.NonIndividualNonBusinessPaymentsAndBackPaymentOfSalaryOrWages
                && wagePayrollCategory.Stp2Category != STPCategory.AmountsDifficultToDetermine
                && wagePayrollCategory.Stp2Category != STPCategory.LumpSumECategoryAsYouGoIncome)
            {
                args.Result.Code = ValidationCodes.IsValidLumpSumECategory;
                return false;
            }

            return true;
        }

        public static bool IsValidStp2LumpSumECategory(object businessObject, BusinessRuleArgs args)
        {
            var wagePayrollCategory = (IWagesPayrollCategory)businessObject;

            // This is the reverse check: back-payment as Stp2Category requires back-payment as
            // StpCategory too. For example, any other StpCategory with a back-payment Stp2Category
            // fails here.
            if (wagePayrollCategory.Stp2Category == STPCategory.NonIndividualNonBusinessPaymentsAndBackPaymentOfSalaryOrWages
                && wagePayrollCategory.StpCategory != STPCategory.NonIndividualNonBusinessPaymentsAndBackPaymentOfSalaryOrWages)
            {
                args.Result.Code = ValidationCodes.IsValidStp2LumpSumECategory;
                return false;
            }

            return true;
        }

        public static bool IsBackFillYearInRange(object businessObject, BusinessRuleArgs args)
        {
            var wagePayrollCategory = (IWagesPayrollCategory)businessObject;

            if (wagePayrollCategory.Stp2Category != STPCategory.NonIndividualNonBusinessPaymentsAndBackPaymentOfSalaryOrWages)
            {
                return true;
            }

            // A missing year reads as 0 through GetValueOrDefault, so it fails this range check as
            // well as the null rule. For example, 1999 and 2100 fail, while 2000 and 2099 pass.
            if (wagePayrollCategory.BackFillYear.GetValueOrDefault() < 2000
                || wagePayrollCategory.BackFillYear.GetValueOrDefault() > 2099)
            {
                args.Result.Code = ValidationCodes.BackFillYearMustBeInRange;
                return false;
            }
            return true;
        }

        public static bool ValidateBackFillYearCannotBeChanged(object businessObject, BusinessRuleArgs args)
        {
            var wagePayrollCategory = (IWagesPayrollCategory)businessObject;

            // A new category has no stored copy to compare against, so it passes.
            if (!wagePayrollCategory.IsNew)
            {
                var wagePayrollCategoryFromDb =
                    args.Context.GetObjectById<ISAPIWagesPayrollCategoryService, IWagesPayrollCategory>(args.DataSession, wagePayrollCategory.Id);

                // The lock is keyed on the stored Stp2Category, not the incoming one, so a stored
                // back-payment year cannot change even in an update that also moves the category
                // elsewhere. A change from null to a value also counts as a change.
                if (wagePayrollCategoryFromDb != null && wagePayrollCategoryFromDb.Stp2Category == STPCategory.NonIndividualNonBusinessPaymentsAndBackPaymentOfSalaryOrWages &&
                    wagePayrollCategoryFromDb.BackFillYear != wagePayrollCategory.BackFillYear)
                {
                    args.Result.Code = ValidationCodes.BackFillYearOnceSetCannotBeChanged;
                    return false;
                }
            }

            return true;
        }

        public static bool ValidateBackFillYearCannotBeSame(object businessObject, BusinessRuleArgs args)
        {
            var wagePayrollCatgory = (IWagesPayrollCategory)businessObject;

            if (wagePayrollCatgory.Stp2Category == STPCategory.NonIndividualNonBusinessPaymentsAndBackPaymentOfSalaryOrWages)
            {
                // Loads every stored category in the back-payment STP2 category, passing the enum
                // as its integer value.
                var StpCategories = GetRepository(args.CompanyFile).GetWagesPayrollCategoriesByStp2Category(args.DataSession, (int)STPCategory.NonIndividualNonBusinessPaymentsAndBackPaymentOfSalaryOrWages);
                // An existing category is left out of the set, so re-saving it with its own year
                // is not reported as a duplicate of itself.
                var wagePayrollCategories = wagePayrollCatgory.IsNew ? StpCategories : StpCategories.Where(x => x.Id != wagePayrollCatgory.Id);

                // The null-conditional covers a null list from the repository, and comparing with
                // true turns that null into a pass. Two null years compare equal, so a missing
                // year matches another missing year.
                if (wagePayrollCategories?.Any(w => w.BackFillYear == wagePayrollCatgory.BackFillYear) == true)
                {
                    args.Result.Code = ValidationCodes.BackFillYearAlreadyExists;

                    return false;
                }
            }

            return true;
        }
    }
}
