/*
 * Business rules for an entitlement payroll category. Each rule casts the business object to
 * IEntitlementPayrollCategory and returns true on pass, or sets args.Result.Code and returns
 * false. Linked wages and exempt categories are checked in bulk by the entitlement category
 * repository. The calculation basis reference is resolved by its type, either through the wages
 * category service or through EntityValidation.EntityIdExists. Description uniqueness is a name
 * lookup compared by id. Every rule reads only its own arguments, so the rules do not depend on
 * one another.
 */
using System.Linq;

using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Validation for Entitlement Payroll Category.
    /// </summary>
    public static class EntitlementPayrollCategoryValidation
    {
        /// <summary>
        /// Validates that all linked wages categories are hourly wage categories only.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        public static bool ValidLinkedPayrollCategories(object businessObject, BusinessRuleArgs args)
        {
            // These direct casts throw if the company file or data session is not of the expected
            // type, whereas the as-casts in other rules yield null instead.
            var companyFile = (ISAPICompanyFile) args.CompanyFile;
            var uow = (BusinessLayer.Core.IUnitOfWork) args.DataSession;

            var isaPIEntitlementPayrollCategory = (IEntitlementPayrollCategory)businessObject;

            // The whole LinkedWagesCategoryIds list is handed to the repository in one call, and
            // it returns a single answer for all of the ids.
            if (!(companyFile.RepositoryFactory.GetRepository<ISAPIEntitlementPayrollCategory>() as 
                IEntitlementPayrollCategoryRepository).LinkedWagesAreHourlyWagesCategoryType(uow, isaPIEntitlementPayrollCategory.LinkedWagesCategoryIds))
            {
                args.Result.Code = ValidationCodes.EntitlementPayrollCategoryLinkedNotJustHourlyWageCategories;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Passes only when a calculation basis is set and is usable: either an existing wages
        /// category that is hours-based, or an existing hourly group. A null basis, any other basis
        /// type, a missing category, or a wages category of another wage type all fall through to
        /// EntitlementCalculationBasisPayrollCategoryInvalid.
        /// </summary>
        public static bool ValidCalculationBasisPayrollCategory(object businessObject, BusinessRuleArgs args)
        {
            var isaPIEntitlementPayrollCategory = (IEntitlementPayrollCategory)businessObject;

            var cr = isaPIEntitlementPayrollCategory.CalculationBasisPayrollCategory;

            if (cr != null)
            {
                if (cr.PayrollCategoryTypeEnum == EntitlementCalculationBasisPayrollCategoryType.Wage)
                {
                    // The wages category is loaded through the context's service so its WageType
                    // can be inspected, because an existence check alone would not show whether it
                    // is hours-based.
                    IWagesPayrollCategory wpc = (
                        args.Context.GetObjectById<ISAPIWagesPayrollCategoryService, IWagesPayrollCategory>(
                            args.DataSession, cr.PayrollCategoryId));

                    if (wpc != null && wpc.WageType == WagePayrollCategoryType.HoursBase)
                        return true;

                } else if (cr.PayrollCategoryTypeEnum == EntitlementCalculationBasisPayrollCategoryType.HourlyGroup)
                {
                    // An hourly group carries no wage type to inspect, so its existence in the
                    // company file is enough to pass.
                    if (EntityValidation.EntityIdExists<ISAPIHourlyGroupPayrollCategory>(args.CompanyFile, args.DataSession as BusinessLayer.Core.IUnitOfWork, cr.PayrollCategoryId))
                        return true;
                }
            }

            args.Result.Code = ValidationCodes.EntitlementCalculationBasisPayrollCategoryInvalid;
            return false;
        }

        /// <summary>
        /// Validates the payroll category name to be unique for company file within payroll categories.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        public static bool ValidateNameUniqueForCategory(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile) args.CompanyFile;
            var uow = (BusinessLayer.Core.IUnitOfWork) args.DataSession;

            var payrollCategory = (IEntitlementPayrollCategory)businessObject;
            var payrollCategoryExists = ((companyFile.RepositoryFactory.GetRepository<ISAPIEntitlementPayrollCategory>() as 
                IEntitlementPayrollCategoryRepository).GetEntitlementCategoryByName(uow, payrollCategory.Description));

                // A match on the same id is the category itself, so re-saving without a name
                // change passes. Only a different category holding the description fails.
                if (payrollCategoryExists != null && payrollCategoryExists.Id != payrollCategory.Id)
                {
                    args.Result.Code = ValidationCodes.EntilementCategoryDescriptionLinkedAlreadyExists;
                    return false;
                }


            return true;
        }

        public static bool ValidateExemptListAreValidHourlyWagesCategories(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;

            var entitlementPayrollCategory = (IEntitlementPayrollCategory) businessObject;
            var repository = companyFile.RepositoryFactory.GetRepository<ISAPIEntitlementPayrollCategory>() as
                             IEntitlementPayrollCategoryRepository;

            // Only exemptions typed as HourlyWagesCategory are collected and sent to the
            // repository, so entries of other exemption types are not checked by this rule. If
            // none match, the repository receives an empty list.
            var ids = entitlementPayrollCategory.ExemptPayrollCategories.Where(e => e.PayrollCategoryTypeEnum == EntitlementExemptPayrollCategoryType.HourlyWagesCategory).Select(e => e.PayrollCategoryId).ToList();
            var valid = repository.ExemptionsAreHourlyWagesCategoryType(args.DataSession, ids);

            // The repository's answer is returned as-is, and the code is set only when that answer
            // is false.
            if (!valid)
            {
                args.Result.Code = ValidationCodes.EntitlementCategoryExemptedList;
            }

            return valid;
        }
    }
}
