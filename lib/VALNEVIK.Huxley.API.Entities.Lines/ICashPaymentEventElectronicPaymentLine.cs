namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A line of an electronic payment: the money of one earlier event paid out electronically.</summary>
    public interface ICashPaymentEventElectronicPaymentLine : ICashPaymentEventLineBase
    {
    }
}
