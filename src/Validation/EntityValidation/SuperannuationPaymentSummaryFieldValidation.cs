/*
 * Checks that each payroll category linked to a superannuation payment summary field exists. The
 * entry's PayrollCategoryTypeEnum chooses the superannuation category interface for which
 * EntityValidation.EntityIdExists must find the PayrollCategoryId. At the first missing category
 * or unlisted type, the rule sets SAPaymentSummarySuperannuationSettingsExist and returns false.
 * An empty list passes.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class SuperannuationPaymentSummaryFieldValidation
    {
        public static bool ValidatePayrollCategoriesExist(object businessObject, BusinessRuleArgs args)
        {
            var superannuationPaymentSummaryField = (ISuperannuationPaymentSummaryField) businessObject;

            // Entries are checked in list order, and checking stops at the first failure, so later
            // entries are not looked up.
            foreach (var x in superannuationPaymentSummaryField.RelatedPayrollCategories)
            {
                switch (x.PayrollCategoryTypeEnum)
                {
                    case SuperannuationPaymentSummaryFieldPayrollCategoryType.SupExpRepI:
                        if (!EntityValidation.EntityIdExists<ISAPISuperannuationExpensePayrollCategory>(args.CompanyFile, args.DataSession as IUnitOfWork, x.PayrollCategoryId))
                        {
                            args.Result.Code = ValidationCodes.SAPaymentSummarySuperannuationSettingsExist;
                            return false;
                        }

                        break;
                    // SupRemRepI must name a before-tax superannuation deduction category.
                    case SuperannuationPaymentSummaryFieldPayrollCategoryType.SupRemRepI:
                        if (!EntityValidation.EntityIdExists<ISAPISuperannuationDeductionBeforeTaxPayrollCategory>(args.CompanyFile, args.DataSession as IUnitOfWork, x.PayrollCategoryId))
                        {
                            args.Result.Code = ValidationCodes.SAPaymentSummarySuperannuationSettingsExist;
                            return false;
                        }

                        break;
                    // Here DeRepI must name an after-tax superannuation deduction, whereas the
                    // standard field rule checks its same-named value against ordinary deduction
                    // categories. The two enums are separate types.
                    case SuperannuationPaymentSummaryFieldPayrollCategoryType.DeRepI:
                        if (!EntityValidation.EntityIdExists<ISAPISuperannuationDeductionAfterTaxPayrollCategory>(args.CompanyFile, args.DataSession as IUnitOfWork, x.PayrollCategoryId))
                        {
                            args.Result.Code = ValidationCodes.SAPaymentSummarySuperannuationSettingsExist;
                            return false;
                        }

                        break;
                    // An unlisted type fails just like a missing category, so every type value
                    // used in RelatedPayrollCategories needs a case.
                    default:
                        args.Result.Code = ValidationCodes.SAPaymentSummarySuperannuationSettingsExist;
                        return false;
                }
            }

            return true;
        }
    }
}
