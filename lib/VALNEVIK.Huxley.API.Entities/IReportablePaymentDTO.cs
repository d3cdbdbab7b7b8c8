namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>Whether a payment is to be reported (e.g. in the taxable payments report).</summary>
    public interface IReportablePaymentDTO
    {
        int BusinessEventId { get; }

        bool IsReportable { get; }
    }
}
