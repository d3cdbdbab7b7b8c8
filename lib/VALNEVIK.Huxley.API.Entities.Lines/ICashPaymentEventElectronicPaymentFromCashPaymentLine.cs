namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>An electronic payment line paying out an earlier spend money event.</summary>
    public interface ICashPaymentEventElectronicPaymentFromCashPaymentLine : ICashPaymentEventElectronicPaymentLine
    {
        int CashPaymentEventId { get; set; }
    }
}
