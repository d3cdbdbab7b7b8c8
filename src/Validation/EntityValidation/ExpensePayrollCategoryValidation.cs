/*
 * Business rules for an expense payroll category. Each rule takes the object and BusinessRuleArgs
 * and returns true on pass, or sets args.Result.Code and returns false. Name uniqueness and the
 * exemption check go through the expense category repository obtained by GetRepository. The
 * calculation-basis and limit references both go through ValidPayrollCategoryTypeRef, which maps
 * the reference's integer type to an entity interface and checks that the id exists. The two
 * account rules load the account through the account service and test its AccountType. No state is
 * shared between calls.
 */
using System.Linq;

using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.ValidationFramework;


namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{

    /// <summary>
    /// Validation for Expense Payroll Category.
    /// </summary>
    public static class ExpensePayrollCategoryValidation
    {
        /// <summary>
        /// Reaches the expense category repository through the factory on the company file, which
        /// is cast to ISAPICompanyFile first.
        /// </summary>
        private static IExpensePayrollCategoryRepository GetRepository(ICompanyFile companyFileArg)
        {
            var repo = companyFileArg as ISAPICompanyFile;
            return repo.RepositoryFactory.GetRepository<ISAPIExpensePayrollCategory>() as IExpensePayrollCategoryRepository;
        }

        /// <summary>
        /// Validates the payroll category name to be unique for company file within payroll categories.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        public static bool ValidateNameUnique(object businessObject, BusinessRuleArgs args)
        {
            var expensePayrollCategory = (IExpensePayrollCategory)businessObject;
            var expensePayrollCategoryExists = GetRepository(args.CompanyFile).GetExpensePayrollCategoryByName(args.DataSession, expensePayrollCategory.Description);

            // A name found on the same id is the category being re-saved, so it passes. Only a
            // different category holding the description fails.
            if (expensePayrollCategoryExists != null && expensePayrollCategoryExists.Id != expensePayrollCategory.Id)
            {
                args.Result.Code = ValidationCodes.EntilementCategoryDescriptionLinkedAlreadyExists;
                return false;
            }
            return true;
        }

        public static bool ValidateExemptListAreValidWagesCategory(object businessObject, BusinessRuleArgs args)
        {
            var expensePayrollCategory = (IExpensePayrollCategory)businessObject;

            var repository = GetRepository(args.CompanyFile);

            // Only exemptions typed as WageCategory are collected, so other entries are left out
            // of the ids given to ExemptionsAreWagesCategoryType. With no such exemptions, the
            // repository is asked about an empty list.
            var ids = expensePayrollCategory.ExemptWagesPayrollCategories.Where(e => e.PayrollCategoryTypeEnum == ExpenseExemptPayrollCategoryType.WageCategory).Select(e => e.PayrollCategoryId).ToList();
            var valid = repository.ExemptionsAreWagesCategoryType(args.DataSession, ids);

            // The repository's answer is the rule's result, and the code is written only when that
            // answer is false.
            if (!valid)
            {
                args.Result.Code = ValidationCodes.ExpenseCategoryExemptedList;
            }

            return valid;
        }

        /// <summary>
        /// Validates that the specified payroll category ref is valid for company file.
        /// </summary>
        /// <typeparam name="TRef"></typeparam>
        /// <param name="companyFile"></param>
        /// <param name="uow"></param>
        /// <param name="payrollCategoryRef"></param>
        private static bool ValidPayrollCategoryTypeRef<TRef>(ICompanyFile companyFile, BusinessLayer.Core.IUnitOfWork uow, TRef payrollCategoryRef)
            where TRef : IPayrollCategoryRef
        {
            if (payrollCategoryRef.PayrollCategoryTypeEnumAsInt == (int) ExpenseCalculationBasisPayrollCategoryType.Wage)
            {
                return EntityValidation.EntityIdExists<ISAPIWagesPayrollCategory>(companyFile, uow, payrollCategoryRef.PayrollCategoryId);
            }
            else if (payrollCategoryRef.PayrollCategoryTypeEnumAsInt == (int) ExpenseCalculationBasisPayrollCategoryType.Deduction)
            {
                return EntityValidation.EntityIdExists<ISAPIDeductionPayrollCategory>(companyFile, uow, payrollCategoryRef.PayrollCategoryId);
            }
            else if (payrollCategoryRef.PayrollCategoryTypeEnumAsInt == (int) ExpenseCalculationBasisPayrollCategoryType.WagesGroup)
            {
                return EntityValidation.EntityIdExists<ISAPIWagesGroupPayrollCategory>(companyFile, uow, payrollCategoryRef.PayrollCategoryId);
            }
            else if (payrollCategoryRef.PayrollCategoryTypeEnumAsInt == (int)ExpenseCalculationBasisPayrollCategoryType.SuperannuationDeductionAfterTax)
            {
                return EntityValidation.EntityIdExists<ISAPISuperannuationDeductionAfterTaxPayrollCategory>(companyFile, uow, payrollCategoryRef.PayrollCategoryId);
            }
            else if (payrollCategoryRef.PayrollCategoryTypeEnumAsInt == (int)ExpenseCalculationBasisPayrollCategoryType.SuperannuationDeductionBeforeTax)
            {
                return EntityValidation.EntityIdExists<ISAPISuperannuationDeductionBeforeTaxPayrollCategory>(companyFile, uow, payrollCategoryRef.PayrollCategoryId);
            }

            return false;
        }
        /// <summary>
        /// Fails with ExpenseCalculationBasisPayrollCategoryInvalid when the reference is null, has
        /// an unrecognised type, or names a category that does not exist. Null is tested first, so
        /// ValidPayrollCategoryTypeRef never receives a null reference.
        /// </summary>
        public static bool ValidCalculationBasisPayrollCategory(object businessObject, BusinessRuleArgs args)
        {
            var expensePayrollCategory = (IExpensePayrollCategory)businessObject;
            var cr = expensePayrollCategory.CalculationBasisPayrollCategory;

            if (cr != null && ValidPayrollCategoryTypeRef(args.CompanyFile, args.DataSession as BusinessLayer.Core.IUnitOfWork, cr))
                return true;

            args.Result.Code = ValidationCodes.ExpenseCalculationBasisPayrollCategoryInvalid;
            return false;
        }

        /// <summary>
        /// Same shape as the calculation-basis rule: a missing limit reference, an unrecognised
        /// type or an unknown id all fail with ExpenseLimitPayrollCategoryInvalid.
        /// </summary>
        public static bool ValidLimitPayrollCategory(object businessObject, BusinessRuleArgs args)
        {
            var expensePayrollCategory = (IExpensePayrollCategory)businessObject;
            var lr = expensePayrollCategory.LimitPayrollCategory;

            if (lr != null && ValidPayrollCategoryTypeRef(args.CompanyFile, args.DataSession as BusinessLayer.Core.IUnitOfWork, lr))
                return true;

            args.Result.Code = ValidationCodes.ExpenseLimitPayrollCategoryInvalid;
            return false;
        }

        /// <summary>
        /// Validates that the expense payroll category's account is a liability. 
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        public static bool IsLiabilityAccount(object businessObject, BusinessRuleArgs args)
        {
            var expensePayrollCategory = (IExpensePayrollCategory)businessObject;

            // An unset AccountId skips the check and passes. Only a set id is loaded, and it must
            // resolve to an account whose type is Liability.
            if(expensePayrollCategory.AccountId.HasValue)
            {
                var account = args.Context.GetObjectById<ISAPIAccountService, IAccount>(
                args.DataSession, expensePayrollCategory.AccountId.Value);

                // A set id that finds no account fails the same way as an account of the wrong
                // type.
                if (account == null || account.AccountType != AccountType.Liability)
                {
                    args.Result.Code = ValidationCodes.WagesCategoryAccountNotLiability;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Validates that the expense payroll category's expense account is an expense or cost of sales account. 
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        public static bool IsExpenseAccount(object businessObject, BusinessRuleArgs args)
        {
            var expensePayrollCategory = (IExpensePayrollCategory)businessObject;

            // A null ExpenseAccountId passes. A set one must load an account typed Expense or
            // CostOfSales; a missing account or any other type fails with
            // ExpenseCategoryAccountIsInvalid.
            if(expensePayrollCategory.ExpenseAccountId.HasValue)
            {
                var account = args.Context.GetObjectById<ISAPIAccountService, IAccount>(
                args.DataSession, expensePayrollCategory.ExpenseAccountId.Value);


                if (account == null || (account.AccountType != AccountType.CostOfSales && account.AccountType != AccountType.Expense))
                {
                    args.Result.Code = ValidationCodes.ExpenseCategoryAccountIsInvalid;
                    return false;
                }    
            }
            return true;
        }
    }
}
