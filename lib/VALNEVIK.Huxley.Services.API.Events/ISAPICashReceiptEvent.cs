namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>
    /// SAPICashReceiptEvent.
    /// </summary>
    public interface ISAPICashReceiptEvent
    {
    }
}
