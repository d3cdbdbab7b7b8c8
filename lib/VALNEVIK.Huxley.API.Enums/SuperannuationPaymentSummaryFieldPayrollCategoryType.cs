namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// The kind of superannuation category a payment summary field adds up.
    /// </summary>
    public enum SuperannuationPaymentSummaryFieldPayrollCategoryType
    {
        SupExpRepI = 0,
        SupRemRepI,
        DeRepI,
    }
}
