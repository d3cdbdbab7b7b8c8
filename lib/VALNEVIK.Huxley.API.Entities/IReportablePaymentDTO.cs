namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// ReportablePaymentDTO.
    /// </summary>
    public interface IReportablePaymentDTO
    {
    }
}
