/*
 * Checks that each payroll category linked to a standard payment summary field still exists. For
 * every entry in RelatedPayrollCategories, the entry's PayrollCategoryTypeEnum picks which kind of
 * payroll category EntityValidation.EntityIdExists must find for its PayrollCategoryId. The first
 * entry that is missing, or whose type has no case, ends the loop. It sets
 * SAPaymentSummarySettingsExist in args.Result.Code and returns false. An empty list passes.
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
    public static class StandardPaymentSummaryFieldValidation
    {
        public static bool ValidatePayrollCategoriesExist(object businessObject, BusinessRuleArgs args)
        {
            // The object is cast to IStandardPaymentSummaryField whatever the variable is called,
            // and any other type throws InvalidCastException.
            var superannuationPaymentSummaryField = (IStandardPaymentSummaryField) businessObject;

            foreach (var x in superannuationPaymentSummaryField.RelatedPayrollCategories)
            {
                // Each case maps type values to one payroll category interface. Every failure uses
                // the same code, so the code alone does not tell which entry or type failed.
                switch (x.PayrollCategoryTypeEnum)
                {
                    case StandardPaymentSummaryFieldPayrollCategoryType.DeRepI:
                        if (!EntityValidation.EntityIdExists<ISAPIDeductionPayrollCategory>(args.CompanyFile, args.DataSession as IUnitOfWork, x.PayrollCategoryId))
                        {
                            args.Result.Code = ValidationCodes.SAPaymentSummarySettingsExist;
                            return false;
                        }

                        break;
                    case StandardPaymentSummaryFieldPayrollCategoryType.EntRepI:
                        if (!EntityValidation.EntityIdExists<ISAPIEntitlementPayrollCategory>(args.CompanyFile, args.DataSession as IUnitOfWork, x.PayrollCategoryId))
                        {
                            args.Result.Code = ValidationCodes.SAPaymentSummarySettingsExist;
                            return false;
                        }

                        break;
                    case StandardPaymentSummaryFieldPayrollCategoryType.ExpRepI:
                        if (!EntityValidation.EntityIdExists<ISAPIExpensePayrollCategory>(args.CompanyFile, args.DataSession as IUnitOfWork, x.PayrollCategoryId))
                        {
                            args.Result.Code = ValidationCodes.SAPaymentSummarySettingsExist;
                            return false;
                        }

                        break;
                    // B0 and B1 share a case, so both must name a wages payroll category. For
                    // example, an entry of type WagesEmpExpTypeB1 with id 12 passes only if a
                    // wages category with id 12 exists.
                    case StandardPaymentSummaryFieldPayrollCategoryType.WagesEmpExpTypeB0:
                    case StandardPaymentSummaryFieldPayrollCategoryType.WagesEmpExpTypeB1:
                        if (!EntityValidation.EntityIdExists<ISAPIWagesPayrollCategory>(args.CompanyFile, args.DataSession as IUnitOfWork, x.PayrollCategoryId))
                        {
                            args.Result.Code = ValidationCodes.SAPaymentSummarySettingsExist;
                            return false;
                        }

                        break;
                    // B2 is checked against hourly group payroll categories rather than the wages
                    // categories used for B0 and B1.
                    case StandardPaymentSummaryFieldPayrollCategoryType.WagesEmpExpTypeB2:
                        if (!EntityValidation.EntityIdExists<ISAPIHourlyGroupPayrollCategory>(args.CompanyFile, args.DataSession as IUnitOfWork, x.PayrollCategoryId))
                        {
                            args.Result.Code = ValidationCodes.SAPaymentSummarySettingsExist;
                            return false;
                        }

                        break;
                    case StandardPaymentSummaryFieldPayrollCategoryType.WHTExpI:
                        if (!EntityValidation.EntityIdExists<ISAPITaxPayrollCategory>(args.CompanyFile, args.DataSession as IUnitOfWork, x.PayrollCategoryId))
                        {
                            args.Result.Code = ValidationCodes.SAPaymentSummarySettingsExist;
                            return false;
                        }

                        break;
                    // WagesGroupExpTypeB must name a wages group payroll category, which is a
                    // separate interface from the wages categories above.
                    case StandardPaymentSummaryFieldPayrollCategoryType.WagesGroupExpTypeB:
                        if (!EntityValidation.EntityIdExists<ISAPIWagesGroupPayrollCategory>(args.CompanyFile, args.DataSession as IUnitOfWork, x.PayrollCategoryId))
                        {
                            args.Result.Code = ValidationCodes.SAPaymentSummarySettingsExist;
                            return false;
                        }

                        break;
                    // SupRemRepI is checked as a before-tax superannuation deduction, the same
                    // interface the superannuation field rule uses for its value of that name.
                    case StandardPaymentSummaryFieldPayrollCategoryType.SupRemRepI:
                        if (!EntityValidation.EntityIdExists<ISAPISuperannuationDeductionBeforeTaxPayrollCategory>(args.CompanyFile, args.DataSession as IUnitOfWork, x.PayrollCategoryId))
                        {
                            args.Result.Code = ValidationCodes.SAPaymentSummarySettingsExist;
                            return false;
                        }

                        break;
                    // A type value without a case fails at once instead of being skipped, so each
                    // type value that can appear in RelatedPayrollCategories needs a case here.
                    default:
                        args.Result.Code = ValidationCodes.SAPaymentSummarySettingsExist;
                        return false;
                }
            }

            return true;
        }
    }
}
