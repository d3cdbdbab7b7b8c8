namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// The kind of payroll category a payment summary field adds up.
    /// </summary>
    public enum StandardPaymentSummaryFieldPayrollCategoryType
    {
        WagesEmpExpTypeB = 0,
        WagesGroupExpTypeB,
        PAYGWithholding,
        DeRepI,
        EntRepI,
        ExpRepI,
        SupRemRepI,
        WHTExpI,
    }
}
