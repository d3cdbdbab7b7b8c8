namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A line of a customer payment.
    /// </summary>
    public interface IReceivePaymentEventLine : IBusinessEventLine
    {
    }
}
