namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// The exempt reportable fringe benefit field.
    /// </summary>
    public interface IExemptFringeBenefitPaymentSummaryField : IReportablePaymentSummaryField
    {
    }
}
