/*
 * The single touch payroll reporting categories. Only NotSpecified has an explicit value; every
 * later member takes the next number in declaration order, so inserting or reordering a member
 * moves every stored number after it.
 */
namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// The single touch payroll reporting category of a payroll category.
    /// </summary>
    public enum STPCategory
    {
        /// <summary>
        /// NotSpecified, None and Nothing are three separate values (0, 1 and 2), not aliases of
        /// each other.
        /// </summary>
        NotSpecified = 0,
        None,
        Nothing,
        SalaryAndWages,
        OvertimeHoursAndEarnings,
        PaidLeave,
        AmountsDifficultToDetermine,
        NonIndividualNonBusinessPaymentsAndBackPaymentOfSalaryOrWages,
        LumpSumECategoryAsYouGoIncome,
        UnusedLeaveOnTermination,
        UnusedLeaveOnTerminationLumpSumAR,
        UnusedLeaveOnTerminationLumpSumAT,
        UnusedLeaveOnTerminationLumpSumB,
        ETP1,
        ETP2,
        ETP3,
        IncomeETPCashedOutCode3LumpSum,
        IncomeETPCashedOutCode3LumpSumConsiderPaymentApplied,
        IncomeETPCashedOutCode3NotCashOut,
        IncomeTax,
        SuperannuationGuarantee,
        /// <summary>
        /// SuperannuationExpense is 21, the last value.
        /// </summary>
        SuperannuationExpense,
    }
}
