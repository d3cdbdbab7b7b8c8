/*
 * Business-rule checks for deduction payroll categories. Each casts the object to
 * IDeductionPayrollCategory, and on failure sets args.Result.Code and returns false. The
 * name-uniqueness and exempt-list checks go through a deduction payroll category repository taken
 * from the company file's repository factory. The calculation-basis and limit checks share a
 * private helper that dispatches on the reference's integer type code, either to a wage category
 * lookup or to a wages-group existence check. The liability check loads the linked account by id.
 * No state is kept between calls.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.DataAccessLayer.API.CommonDataObjects;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Entities.PayrollAU;
using VALNEVIK.Huxley.Utilities.ExtensionMethods;
using VALNEVIK.Huxley.Utilities.ExtensionMethods.Collection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Provides validations for Entities.Payroll.Deductions.DeductionPayrollCategory
    /// </summary>
    public static class DeductionPayrollCategoryValidation
    {
        /// <summary>
        /// The company file is converted with "as", so a file that is not an ISAPICompanyFile
        /// yields null, and the member access then throws NullReferenceException rather than
        /// InvalidCastException. The factory result is cast to the specific repository interface.
        /// </summary>
        private static IDeductionPayrollCategoryRepository GetRepository(ICompanyFile companyFileArg)
        {
            return (IDeductionPayrollCategoryRepository)((companyFileArg as ISAPICompanyFile).RepositoryFactory.GetRepository<ISAPIDeductionPayrollCategory>());
        }        

        /// <summary>
        /// Validate that the name is unique.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static Boolean ValidateNameUnique(Object businessObject, BusinessRuleArgs args)
        {
            IDeductionPayrollCategory deductionPayrollCategory = (IDeductionPayrollCategory)businessObject;

            // Description is the field looked up as the category's name.
            IDeductionPayrollCategory foundDeductionPayrollCategory = GetRepository(args.CompanyFile).GetDeductionPayrollCategoryByName(args.DataSession, deductionPayrollCategory.Description);

            // A match with the same Id is the record being saved again, so it does not count as a
            // duplicate. Example: saving id 5 named "Union" when id 5 already holds that name
            // passes, but saving id 7 with "Union" fails.
            if (foundDeductionPayrollCategory != null && foundDeductionPayrollCategory.Id != deductionPayrollCategory.Id)
            {
                args.Result.Code = ValidationCodes.DeductionPayrollCategoryNameExists;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validate ExemptList are valid tax category type            
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static Boolean ValidateExemptListAreValidTaxCategory(Object businessObject, BusinessRuleArgs args)
        {
            var deductionPayrollCategory = (IDeductionPayrollCategory)businessObject;
            var repository = GetRepository(args.CompanyFile);
            // Only the payroll category ids are taken from the exemption entries, and the
            // repository judges the whole list in a single call.
            var categoryIds = deductionPayrollCategory.ExemptTaxpayrollCategories.Select(e => e.PayrollCategoryId).ToList();
            var valid = repository.ExemptionsAreTaxCategoryType(args.DataSession, categoryIds);
            if(!valid)
            {
                // The code is set only on failure, and the repository's answer is returned
                // unchanged.
                args.Result.Code = ValidationCodes.DeductionPayrollCategoryExemptListPayrollCategoryNotTaxType;
            }
            return valid;
        }

        /// <summary>
        /// Compares the integer type code against DeductionCalculationBasisPayrollCategoryType.
        /// Wage is checked by loading the wages category and testing for non-null, and WagesGroup
        /// by EntityIdExists. Any other type code returns false, so the calling rule reports the
        /// reference as invalid.
        /// </summary>
        private static Boolean ValidPayrollCategoryTypeRef<TRef>(ICompanyFile companyFile, BusinessRuleArgs args, TRef payrollCategoryRef) where TRef : IPayrollCategoryRef
        {            
            // The explicit cast throws InvalidCastException if the data session is not an
            // IUnitOfWork. It is cast here because EntityIdExists needs a unit of work.
            var unitOfWork = (IUnitOfWork)args.DataSession;

            if (payrollCategoryRef.PayrollCategoryTypeEnumAsInt == (int)Huxley.API.Enums.Payroll.DeductionCalculationBasisPayrollCategoryType.Wage)
            {                
                return (args.Context.GetObjectById<ISAPIWagesPayrollCategoryService, IWagesPayrollCategory>(args.DataSession, payrollCategoryRef.PayrollCategoryId) != null);
            }
            if (payrollCategoryRef.PayrollCategoryTypeEnumAsInt == (int)Huxley.API.Enums.Payroll.DeductionCalculationBasisPayrollCategoryType.WagesGroup)
            {
                return EntityValidation.EntityIdExists<ISAPIWagesGroupPayrollCategory>(companyFile, unitOfWork, payrollCategoryRef.PayrollCategoryId, null);
            }
            return false;
        }

        /// <summary>
        /// Validates Calculation basis category.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        public static Boolean ValidCalculationBasisPayrollCategory(Object businessObject, BusinessRuleArgs args)
        {
            var deductionPayrollCategory = (IDeductionPayrollCategory)businessObject;
            var calculationBasisPayrollCategory = deductionPayrollCategory.CalculationBasisPayrollCategory;
            // A null reference falls through to the same failure as an unresolvable one, so under
            // this rule a calculation basis category is required.
            if (calculationBasisPayrollCategory != null)
            {
                if (ValidPayrollCategoryTypeRef(args.CompanyFile, args, calculationBasisPayrollCategory))
                {
                    return true;
                }
            }
            // Reached both when the reference is null and when the helper rejects it.
            args.Result.Code = ValidationCodes.DeductionPayrollCategoryInvalidCalculationBasisCategory;

            return false;
        }

        /// <summary>
        /// Validates limit category.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        public static Boolean ValidLimitPayrollCategory(Object businessObject, BusinessRuleArgs args)
        {
            var deductionPayrollCategory = (IDeductionPayrollCategory)businessObject;
            var limitPayrollCategory = deductionPayrollCategory.LimitPayrollCategory;
            // As with the calculation basis, a null limit reference fails rather than being
            // skipped.
            if (limitPayrollCategory != null)
            {
                if (ValidPayrollCategoryTypeRef(args.CompanyFile, args, limitPayrollCategory))
                {
                    return true;
                }
            }
            args.Result.Code = ValidationCodes.DeductionPayrollCategoryInvalidLimitCategory;
            return false;
        }

        /// <summary>
        /// Validate account, if linked, is a liability account.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        public static Boolean IsLiabilityAccount(Object businessObject, BusinessRuleArgs args)
        {
            IDeductionPayrollCategory employeeCategory = (IDeductionPayrollCategory)businessObject;

            //If we have a value, then it MAY be valid.
            if (employeeCategory.AccountId.HasValue == true)
            {
                // With no AccountId the rule passes. With one, the account must exist and be of
                // type Liability, so for example the id of an asset account fails.
                IAccount account = args.Context.GetObjectById<ISAPIAccountService, IAccount>(args.DataSession, employeeCategory.AccountId.Value);

                //Ensure found.
                if (account == null || account.AccountType != AccountType.Liability)
                {
                    args.Result.Code = ValidationCodes.DeductionPayrollCategoryAccountIdIsInvalid;
                    return false;
                }
            }
            return true;
        }

    }
}
