/*
 * Rules for superannuation payroll categories: one checks for a unique name, and two check that
 * the calculation basis and limit references point to existing payroll categories. The name check
 * picks a repository by the category's interface and fetches any category with the same
 * Description. The two reference checks share a private helper. It maps the reference's type
 * number to an entity type and asks EntityValidation.EntityIdExists whether the id exists, using
 * the data session as a unit of work.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class SuperannuationPayrollCategoryValidation
    {
        public static bool ValidateNameUnique(object businessObject, BusinessRuleArgs args)
        {
            
            var superannuationPayrollCategory = (ISuperannuationPayrollCategory)businessObject;
            // This stays null when the category is none of the three handled kinds, so the rule
            // then passes.
            ISuperannuationPayrollCategory superannuationPayrollCategoryFromDB = null;
            IDataSession dataSession = args.DataSession;
            
            var companyFile = args.CompanyFile as VALNEVIK.Huxley.Services.API.Core.ISAPICompanyFile;
                
            // Before-tax is tested first, so an object implementing more than one of these
            // interfaces uses the first matching repository.
            if (superannuationPayrollCategory is ISuperannuationDeductionBeforeTaxPayrollCategory)
            {
                superannuationPayrollCategoryFromDB =
                    ((ISuperannuationDeductionBeforeTaxPayrollCategoryRepository)companyFile.RepositoryFactory
                    .GetRepository<VALNEVIK.Huxley.Services.API.PayrollAU.Entities.ISAPISuperannuationDeductionBeforeTaxPayrollCategory>())
                    .GetSuperannuationPayrollCategoryByName(dataSession,
                                                            superannuationPayrollCategory.Description);

            }
            else if (superannuationPayrollCategory is ISuperannuationDeductionAfterTaxPayrollCategory)
            {
                superannuationPayrollCategoryFromDB =
                    ((ISuperannuationDeductionAfterTaxPayrollCategoryRepository)companyFile.RepositoryFactory
                               .GetRepository<VALNEVIK.Huxley.Services.API.PayrollAU.Entities.ISAPISuperannuationDeductionAfterTaxPayrollCategory>())
                               .GetSuperannuationPayrollCategoryByName(dataSession,
                                                                       superannuationPayrollCategory.Description);

            }
            else if (superannuationPayrollCategory is ISuperannuationExpensePayrollCategory)
            {
                superannuationPayrollCategoryFromDB =
                    ((ISuperannuationExpensePayrollCategoryRepository)companyFile.RepositoryFactory
                               .GetRepository<VALNEVIK.Huxley.Services.API.PayrollAU.Entities.ISAPISuperannuationExpensePayrollCategory>())
                               .GetSuperannuationPayrollCategoryByName(dataSession,
                                                                       superannuationPayrollCategory.Description);

            }
            
            // A match carrying the same Id is the category being validated, so it does not count
            // as a clash.
            if (superannuationPayrollCategoryFromDB != null
                && superannuationPayrollCategoryFromDB.Id != superannuationPayrollCategory.Id)
            {
                args.Result.Code = ValidationCodes.SuperPayrollCategoryNameNotUnique;
                return false;
            }

            return true;
        }

        public static bool ValidateCalculationBasisPayrollCategoryExists(object businessObject, BusinessRuleArgs args)
        {
            var superannuationPayrollCategory = (ISuperannuationPayrollCategory) businessObject;
            var superCalculationBasisPayrollCategory = superannuationPayrollCategory.CalculationBasisPayrollCategory;
            // The data session is cast with as, so uow is null when the session is not a unit of
            // work; it is passed to the helper unchanged.
            var uow = args.DataSession as IUnitOfWork;
 
            // A null reference fails with the invalid-id code, the same as a reference to a
            // missing category.
            if (null != superCalculationBasisPayrollCategory
                && ValidPayrollCategoryTypeRefExists(args.CompanyFile, uow, superCalculationBasisPayrollCategory))
            {
                return true;
            }

            args.Result.Code = ValidationCodes.SuperPayrollCategoryCalculationBasisPayrollCategoryIdInvalid;
            return false;
        }

        public static bool ValidateLimitPayrollCategoryExists(object businessObject, BusinessRuleArgs args)
        {
            var superannuationPayrollCategory = (ISuperannuationPayrollCategory)businessObject;
            var superLimitPayrollCategory = superannuationPayrollCategory.LimitPayrollCategory;
            var uow = args.DataSession as IUnitOfWork;

            // This has the same shape as the calculation basis rule but its own failure code.
            if (null != superLimitPayrollCategory
                && ValidPayrollCategoryTypeRefExists(args.CompanyFile, uow, superLimitPayrollCategory)) 
            {
                return true;
            }

            args.Result.Code = ValidationCodes.SuperPayrollCategoryLimitPayrollCategoryIdInvalid;
            return false;
        }

        /// <summary>
        /// Only five reference types are handled: wages, deduction, before-tax and after-tax super
        /// deduction, and wages group. Any other type number falls through to false. Each branch
        /// checks a single entity type, so an id that exists under a different kind still fails.
        /// </summary>
        private static bool ValidPayrollCategoryTypeRefExists<TRef>(ICompanyFile companyFile, IUnitOfWork uow, TRef payrollCategory)
            where TRef : IPayrollCategoryRef
        {
            if (payrollCategory.PayrollCategoryTypeEnumAsInt == (int) PayrollCategoryTypeIdEnum.WagesId)
            {
                if (EntityValidation.EntityIdExists<VALNEVIK.Huxley.Services.API.PayrollAU.Entities.ISAPIWagesPayrollCategory>(companyFile, uow, payrollCategory.PayrollCategoryId))
                {
                    return true;
                }
            }
            else if (payrollCategory.PayrollCategoryTypeEnumAsInt == (int) PayrollCategoryTypeIdEnum.DeductionId)
            {
                if (EntityValidation.EntityIdExists<VALNEVIK.Huxley.Services.API.PayrollAU.Entities.ISAPIDeductionPayrollCategory>(companyFile, uow, payrollCategory.PayrollCategoryId))
                {
                    return true;
                }
            }
            else if (payrollCategory.PayrollCategoryTypeEnumAsInt == (int) PayrollCategoryTypeIdEnum.SuperannuationDeductionBeforeTaxesId)
            {
                if (EntityValidation.EntityIdExists<VALNEVIK.Huxley.Services.API.PayrollAU.Entities.ISAPISuperannuationDeductionBeforeTaxPayrollCategory>(companyFile, uow, payrollCategory.PayrollCategoryId))
                {
                    return true;
                }
            }
            else if (payrollCategory.PayrollCategoryTypeEnumAsInt == (int) PayrollCategoryTypeIdEnum.SuperannuationDeductionAfterTaxesId)
            {
                if (EntityValidation.EntityIdExists<VALNEVIK.Huxley.Services.API.PayrollAU.Entities.ISAPISuperannuationDeductionAfterTaxPayrollCategory>(companyFile, uow, payrollCategory.PayrollCategoryId))
                {
                    return true;
                }
            }
            else if (payrollCategory.PayrollCategoryTypeEnumAsInt == (int) PayrollCategoryTypeIdEnum.WagesGroupId)
            {
                if (EntityValidation.EntityIdExists<VALNEVIK.Huxley.Services.API.PayrollAU.Entities.ISAPIWagesGroupPayrollCategory>(companyFile, uow, payrollCategory.PayrollCategoryId))
                {
                    return true;
                }
            }

            // Reached for an unhandled type number or an id that was not found.
            return false;
        }

    }
}
