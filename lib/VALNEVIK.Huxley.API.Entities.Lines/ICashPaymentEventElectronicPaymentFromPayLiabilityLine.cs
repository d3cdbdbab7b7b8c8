namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>An electronic payment line paying out a payroll liability payment.</summary>
    public interface ICashPaymentEventElectronicPaymentFromPayLiabilityLine : ICashPaymentEventElectronicPaymentLine
    {
        int PayLiabilityEventId { get; set; }
    }
}
