namespace VALNEVIK.Huxley.Services.API.Events
{
    /// <summary>
    /// SAPIGeneralAccountingEvent.
    /// </summary>
    public interface ISAPIGeneralAccountingEvent
    {
    }
}
