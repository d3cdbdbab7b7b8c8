namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// The single touch payroll reporting category of a payroll category.
    /// </summary>
    public enum STPCategory
    {
        AmountsDifficultToDetermine,
        ETP1,
        ETP2,
        ETP3,
        IncomeETPCashedOutCode3LumpSum,
        IncomeETPCashedOutCode3LumpSumConsiderPaymentApplied,
        IncomeETPCashedOutCode3NotCashOut,
        IncomeTax,
        LumpSumECategoryAsYouGoIncome,
        NonIndividualNonBusinessPaymentsAndBackPaymentOfSalaryOrWages,
        None,
        NotSpecified,
        Nothing,
        OvertimeHoursAndEarnings,
        PaidLeave,
        SalaryAndWages,
        SuperannuationExpense,
        SuperannuationGuarantee,
        UnusedLeaveOnTermination,
        UnusedLeaveOnTerminationLumpSumAR,
        UnusedLeaveOnTerminationLumpSumAT,
        UnusedLeaveOnTerminationLumpSumB,
    }
}
