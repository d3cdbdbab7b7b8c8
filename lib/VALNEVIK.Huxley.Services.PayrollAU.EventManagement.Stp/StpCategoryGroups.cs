/*
 * Holds fixed lists of STPCategory values, one per kind of payroll category, that a category's
 * reporting category can be checked against; lists prefixed Stp2 apply under phase 2. Each list is
 * a static array exposed as IEnumerable and built once when the class is first used.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Stp
{
    /// <summary>
    /// The reporting categories that each kind of payroll category may take, before and under phase 2.
    /// </summary>
    public static class StpCategoryGroups
    {
        public static readonly IEnumerable<STPCategory> StpNotReportable = new[] { STPCategory.NotSpecified, STPCategory.None };

        /// <summary>
        /// The Stp2Wages list below keeps every value here and adds OvertimeHoursAndEarnings,
        /// PaidLeave and UnusedLeaveOnTermination.
        /// </summary>
        public static readonly IEnumerable<STPCategory> StpWages = new[]
        {
            STPCategory.NotSpecified, STPCategory.SalaryAndWages, STPCategory.AmountsDifficultToDetermine,
            STPCategory.NonIndividualNonBusinessPaymentsAndBackPaymentOfSalaryOrWages, STPCategory.LumpSumECategoryAsYouGoIncome,
            STPCategory.UnusedLeaveOnTerminationLumpSumAR, STPCategory.UnusedLeaveOnTerminationLumpSumAT,
            STPCategory.UnusedLeaveOnTerminationLumpSumB, STPCategory.ETP1, STPCategory.ETP2, STPCategory.ETP3,
            STPCategory.IncomeETPCashedOutCode3LumpSum, STPCategory.IncomeETPCashedOutCode3LumpSumConsiderPaymentApplied,
            STPCategory.IncomeETPCashedOutCode3NotCashOut
        };

        public static readonly IEnumerable<STPCategory> Stp2Wages = new[]
        {
            STPCategory.NotSpecified, STPCategory.SalaryAndWages, STPCategory.OvertimeHoursAndEarnings, STPCategory.PaidLeave,
            STPCategory.AmountsDifficultToDetermine, STPCategory.NonIndividualNonBusinessPaymentsAndBackPaymentOfSalaryOrWages,
            STPCategory.LumpSumECategoryAsYouGoIncome, STPCategory.UnusedLeaveOnTermination,
            STPCategory.UnusedLeaveOnTerminationLumpSumAR, STPCategory.UnusedLeaveOnTerminationLumpSumAT,
            STPCategory.UnusedLeaveOnTerminationLumpSumB, STPCategory.ETP1, STPCategory.ETP2, STPCategory.ETP3,
            STPCategory.IncomeETPCashedOutCode3LumpSum, STPCategory.IncomeETPCashedOutCode3LumpSumConsiderPaymentApplied,
            STPCategory.IncomeETPCashedOutCode3NotCashOut
        };

        /// <summary>
        /// Deductions accept only NotSpecified, so a deduction gets no reporting category of its
        /// own.
        /// </summary>
        public static readonly IEnumerable<STPCategory> StpDeductions = new[] { STPCategory.NotSpecified };

        /// <summary>
        /// The same single value as StpDeductions.
        /// </summary>
        public static readonly IEnumerable<STPCategory> Stp2Deductions = new[] { STPCategory.NotSpecified };

        /// <summary>
        /// StpTaxes and StpSuperGuarantee are the only lists without NotSpecified, so a membership
        /// test fails for an unset tax category.
        /// </summary>
        public static readonly IEnumerable<STPCategory> StpTaxes = new[] { STPCategory.IncomeTax };

        public static readonly IEnumerable<STPCategory> StpSuperSalarySacrifice = new[] { STPCategory.NotSpecified, STPCategory.SuperannuationExpense };

        /// <summary>
        /// The same values as StpSuperSalarySacrifice.
        /// </summary>
        public static readonly IEnumerable<STPCategory> Stp2SuperSalarySacrifice = new[] { STPCategory.NotSpecified, STPCategory.SuperannuationExpense };

        /// <summary>
        /// SuperannuationGuarantee alone, so NotSpecified fails here.
        /// </summary>
        public static readonly IEnumerable<STPCategory> StpSuperGuarantee = new[] { STPCategory.SuperannuationGuarantee };

        /// <summary>
        /// Employer-additional and productivity super take the same two values as salary sacrifice.
        /// </summary>
        public static readonly IEnumerable<STPCategory> StpSuperEmployerAdditional = new[] { STPCategory.NotSpecified, STPCategory.SuperannuationExpense };

        public static readonly IEnumerable<STPCategory> StpSuperProductivity = new[] { STPCategory.NotSpecified, STPCategory.SuperannuationExpense };

        /// <summary>
        /// The only list holding both superannuation values, so a category of this kind may carry
        /// either one, or NotSpecified.
        /// </summary>
        public static readonly IEnumerable<STPCategory> Stp2SuperGuaranteeResc = new[] { STPCategory.NotSpecified, STPCategory.SuperannuationGuarantee, STPCategory.SuperannuationExpense };
    }
}
