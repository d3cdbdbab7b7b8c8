/*
 * Decides whether a payroll category's reporting category is allowed for its kind of payroll
 * category, under either the first or the second reporting scheme. Each check picks a group from
 * StpCategoryGroups by matching the category's interface type. For superannuation expense
 * categories it also uses the contribution basis. It then tests whether that group contains the
 * category's StpCategory or Stp2Category. A category of an unlisted type or basis raises an
 * ArgumentException rather than returning false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Services.PayrollAU;

namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Stp
{
    public class StpCategoryHelper
    {
        public static bool IsValidStpMapping(IPayrollCategoryBase payrollCategory)
        {
            return GetStpCategoryListByType(payrollCategory)
                .Contains(payrollCategory.StpCategory);
        }

        public static bool IsValidStp2Mapping(IPayrollCategoryBase payrollCategory)
        {
            return GetStpCategoryListByType(payrollCategory, true)
                .Contains(payrollCategory.Stp2Category);
        }

        /// <summary>
        /// Only Stp2Category is checked; the category counts as ETP when that value is ETP1, ETP2
        /// or ETP3.
        /// </summary>
        public static bool IsEtpCategory(IPayrollCategoryBase payrollCategory)
        {
            return payrollCategory.Stp2Category == STPCategory.ETP1 ||
                   payrollCategory.Stp2Category == STPCategory.ETP2 ||
                   payrollCategory.Stp2Category == STPCategory.ETP3;
        }

        /// <summary>
        /// The cases are tried in order and the first matching interface wins. A category that
        /// implements more than one of these interfaces therefore gets the group of the earliest
        /// match.
        /// </summary>
        private static IEnumerable<STPCategory> GetStpCategoryListByType(IPayrollCategoryBase payrollCategory, bool isStp2 = false)
        {
            switch (payrollCategory)
            {
                case IDeductionPayrollCategory _:
                    return isStp2 ? StpCategoryGroups.Stp2Deductions : StpCategoryGroups.StpDeductions;
                // Tax categories have a group only in the first scheme. With isStp2 set they skip
                // this case and, unless they also match a later interface, reach the throw.
                case ITaxPayrollCategory _ when !isStp2:
                    return StpCategoryGroups.StpTaxes;
                case IWagesPayrollCategory _:
                    return isStp2 ? StpCategoryGroups.Stp2Wages : StpCategoryGroups.StpWages;
                // After-tax superannuation maps to the not-reportable group in both schemes.
                case ISuperannuationDeductionAfterTaxPayrollCategory _:
                    return StpCategoryGroups.StpNotReportable;
                case ISuperannuationDeductionBeforeTaxPayrollCategory _:
                    return isStp2 ? StpCategoryGroups.Stp2SuperSalarySacrifice : StpCategoryGroups.StpSuperSalarySacrifice;
                case ISuperannuationExpensePayrollCategory hExpense:
                    return GetSuperExpenseCategoryByContributionBasis(hExpense.ContributionBasis, isStp2);
                default:
                    throw new ArgumentException($"Payroll Category Type: {payrollCategory.GetType()} is unhandled");
            }
        }

        /// <summary>
        /// In the second scheme, Employer, Productivity and Other all share one group.
        /// StandardGuarantee returns the same group in both schemes, and Other is not reportable in
        /// the first scheme.
        /// </summary>
        private static IEnumerable<STPCategory> GetSuperExpenseCategoryByContributionBasis(ExpensePayrollCategoryContributionBasis contributionBasis, bool isStp2)
        {
            switch (contributionBasis)
            {
                case ExpensePayrollCategoryContributionBasis.Employer:
                    return isStp2 ? StpCategoryGroups.Stp2SuperGuaranteeResc : StpCategoryGroups.StpSuperEmployerAdditional;
                case ExpensePayrollCategoryContributionBasis.Productivity:
                    return isStp2 ? StpCategoryGroups.Stp2SuperGuaranteeResc : StpCategoryGroups.StpSuperProductivity;
                case ExpensePayrollCategoryContributionBasis.StandardGuarantee:
                    return StpCategoryGroups.StpSuperGuarantee;
                case ExpensePayrollCategoryContributionBasis.Other:
                    return isStp2 ? StpCategoryGroups.Stp2SuperGuaranteeResc : StpCategoryGroups.StpNotReportable;
                default:
                    throw new ArgumentException("Payroll Category Type: ISuperannuationExpensePayrollCategory is unhandled");
            }
        }
    }
}
