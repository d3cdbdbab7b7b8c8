namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>
    /// SAPICashPaymentEvent.
    /// </summary>
    public interface ISAPICashPaymentEvent
    {
    }
}
