namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// The reportable fringe benefit field.
    /// </summary>
    public interface IFringeBenefitPaymentSummaryField : IReportablePaymentSummaryField
    {
    }
}
