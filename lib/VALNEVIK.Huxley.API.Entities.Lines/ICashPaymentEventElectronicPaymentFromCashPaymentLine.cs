namespace VALNEVIK.Huxley.API.Entities.Lines
{
    public interface ICashPaymentEventElectronicPaymentFromCashPaymentLine : ICashPaymentEventElectronicPaymentLine
    {
    }
}
