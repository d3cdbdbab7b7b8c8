namespace VALNEVIK.Huxley.API.Enums.Payroll
{
    /// <summary>
    /// Whose contribution an after-tax superannuation deduction is.
    /// </summary>
    public enum SuperDeductionAfterTaxContributionBasis
    {
        EmployeeOnly = 0,
        SpouseOnly,
    }
}
