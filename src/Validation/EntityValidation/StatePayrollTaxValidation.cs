/*
 * Checks that each taxable payroll category reference in a state payroll tax points to an existing
 * category of the kind the reference names. IsPayrollRefValid maps the reference's category type
 * to an entity type. It then calls the repository-based EntityIdExists with the rule's unit of
 * work. ValidateTaxablePayrollCategories walks the references and fails on the first invalid one
 * with PayrollCategoryDoesNotExist.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.ValidationFramework;
using System.Linq;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class StatePayrollTaxValidation
    {
        private static bool IsPayrollRefValid(ICompanyFile companyFile, IUnitOfWork uow, IStatePayrollTaxPayrollCategoryRef payrollCategoryRef)
        {
            // The id alone is not enough, because the same number must exist among categories of
            // the stated type.
            if (payrollCategoryRef.PayrollCategoryTypeEnum == StatePayrollTaxPayrollCategoryType.Deduction)
            {
                return EntityValidation.EntityIdExists<ISAPIDeductionPayrollCategory>(companyFile, uow, payrollCategoryRef.PayrollCategoryId);
            }

            if (payrollCategoryRef.PayrollCategoryTypeEnum == StatePayrollTaxPayrollCategoryType.Wage)
            {
                return EntityValidation.EntityIdExists<ISAPIWagesPayrollCategory>(companyFile, uow, payrollCategoryRef.PayrollCategoryId);
            }

            if (payrollCategoryRef.PayrollCategoryTypeEnum == StatePayrollTaxPayrollCategoryType.SuperannuationDeductionAfterTax)
            {
                return EntityValidation.EntityIdExists<ISAPISuperannuationDeductionAfterTaxPayrollCategory>(companyFile, uow, payrollCategoryRef.PayrollCategoryId);
            }

            if (payrollCategoryRef.PayrollCategoryTypeEnum == StatePayrollTaxPayrollCategoryType.SuperannuationDeductionBeforeTax)
            {
                return EntityValidation.EntityIdExists<ISAPISuperannuationDeductionBeforeTaxPayrollCategory>(companyFile, uow, payrollCategoryRef.PayrollCategoryId);
            }

            if (payrollCategoryRef.PayrollCategoryTypeEnum == StatePayrollTaxPayrollCategoryType.SuperannuationExpense)
            {
                return EntityValidation.EntityIdExists<ISAPISuperannuationExpensePayrollCategory>(companyFile, uow, payrollCategoryRef.PayrollCategoryId);
            }

            // A type not matched above is treated as invalid, so it is reported as a missing
            // payroll category.
            return false;
        }

        public static bool ValidateTaxablePayrollCategories(object businessObject, BusinessRuleArgs args)
        {
            var statePayrollTax = (IStatePayrollTax)businessObject;

            // Iteration runs over a copied list, not the live collection; with no references the
            // rule passes.
            foreach (var availableTax in statePayrollTax.TaxablePayrollCategories.ToArray().ToList())
            {
                // DataSession is cast with as and passes null if it is not an IUnitOfWork; no
                // context is given, so nothing is recorded.
                if (!IsPayrollRefValid(args.CompanyFile, args.DataSession as IUnitOfWork, availableTax))
                {
                    args.Result.Code = ValidationCodes.PayrollCategoryDoesNotExist;
                    return false;
                }
            }

            return true;
        }
    }
}
