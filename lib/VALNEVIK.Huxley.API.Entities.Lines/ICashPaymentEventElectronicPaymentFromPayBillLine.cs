namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>An electronic payment line paying out a bill payment.</summary>
    public interface ICashPaymentEventElectronicPaymentFromPayBillLine : ICashPaymentEventElectronicPaymentLine
    {
        int PayBillEventId { get; set; }
    }
}
