namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// The income type of an employee's payments.
    /// </summary>
    public enum IncomeStreamOptions
    {
        SalaryAndWages = 0,
        CloselyHeldPayees,
        WorkingHolidayMakers,
        SeasonalWorkerProgramme,
        ForeignEmployment,
        JointPetroleumDevelopmentArea,
        LabourHire,
        OtherSpecifiedPayments,
    }
}
