namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// ReceiveItemEvent.
    /// </summary>
    public interface IReceiveItemEvent
    {
    }
}
